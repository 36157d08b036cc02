/*
 * Hides the object once, at injection, when the injected PlayerEmail is verified; later changes
 * are not watched.
 */
using CaldaNex.Data;
using CaldaNex.Data.Player;
using CaldaNex.Interfaces;
using UnityEngine;
using Zenject;

public class HideIfRegistered : MonoBehaviour
{
    [Inject]
    public void Construct(PlayerEmail character)
    {
        gameObject.SetActive(!character.IsVerified);
    }
}
