/*
 * Adds a FusionPlatform component to this GameObject when this GameSparksUnity component starts.
 */
using GameSparks.Platforms;
using UnityEngine;

public class FusionGameSparksUnity : GameSparksUnity {
   void Start(){
       this.gameObject.AddComponent<FusionPlatform>();
   }
}
