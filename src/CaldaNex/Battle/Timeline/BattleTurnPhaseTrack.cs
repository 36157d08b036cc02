/*
 * Timeline track holding turn-phase clips and bound to a BattleTurnEventDataContainer in the
 * scene.
 */
using CaldaNex.Battle.Events;
using UnityEngine.Timeline;

namespace CaldaNex.Battle.Timeline {
    [TrackClipType (typeof(BattleTurnPhasePlayableAsset))]
    [TrackBindingType (typeof(BattleTurnEventDataContainer))]
    public class BattleTurnPhaseTrack : TrackAsset {
    }
}
