/*
 * Declares an empty MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;

namespace CaldaNex.Hangar
{
  public class Background : MonoBehaviour
  {

  }
}
