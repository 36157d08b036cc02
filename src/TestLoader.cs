/*
 * Each Return key press, checked once per frame in Update, starts the asynchronous Load method.
 */
using UnityEngine;

public class TestLoader : MonoBehaviour
{
    public string address;

    private async void Load()
    {
        int n = 15;

        for (int i = 0; i < n; i++)
        {
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return))
        {
            Load();
        }
    }
}
