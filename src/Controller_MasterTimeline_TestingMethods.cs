/*
 * Pairs a component holding one integer with a MonoBehaviour whose public methods pause or play a
 * PlayableDirector, switch their own GameObject on or off, and log values, including one read from
 * the referenced component.
 */
using UnityEngine;
using UnityEngine.Playables;

public class ExternalRefTestClass: MonoBehaviour
{
    public int someValue;
}


public class MasterTimeline_TestingMethods : MonoBehaviour
{
    public PlayableDirector masterDirector;
    public int sourceNumber;

    public ExternalRefTestClass refTest;

    public void PauseMasterTimeline()
    {
        masterDirector.Pause();
        Debug.Log("PauseMasterTimeline");
    }

    public void StartMasterTimeline()
    {
        // The GameObject is switched off before Play is called, so if masterDirector sits on the
        // same object, it is deactivated as well.
        this.gameObject.SetActive(false);
        masterDirector.Play();
        Debug.Log("StartMasterTimeline");
    }

    public void TestEnableGO(bool enable)
    {
        this.gameObject.SetActive(enable);
    }

    public void MethodWithVar(int number)
    {
        Debug.Log("ExternalRefTestClass someValue:" + refTest.someValue);
        Debug.Log("MethodWithVar" +number);      
    }
}
