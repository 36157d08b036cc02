/*
 * Empty MonoBehaviour; adding it to an object changes no behaviour.
 */
using UnityEngine;

public class SourceDebug : MonoBehaviour
{
}
