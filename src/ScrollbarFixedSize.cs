/*
 * Every time the object is enabled, sets the attached Scrollbar's handle size to zero.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Scrollbar))]
public class ScrollbarFixedSize : MonoBehaviour {

    private Scrollbar _scrollbar;

    void OnEnable() {
        _scrollbar = GetComponent<Scrollbar>();
        _scrollbar.size = 0;
    }

}
