/*
 * Controls how a formation grid of attacker tiles looks, and the two virtual cameras that view it.
 * CalculatePositions numbers the tiles column by column, places obstacles and gives every tile its
 * column and row. Dragging, ShowInvalidPositions, HideInvalidPositions and Reset then recolour the
 * attacker tiles from TileInfo data. They find each tile by that same index or by matching its
 * column and row. The camera methods switch between the placement and overview cameras and slide
 * the placement camera between two anchor transforms.
 */
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using CaldaNex.Data.Battle;
using UnityEngine;

namespace CaldaNex.View.Formation
{
    public class FormationGrid : MonoBehaviour
    {
        [SerializeField]
        public GridInfo Info;
        
        public CinemachineVirtualCamera placementCamera;
        public CinemachineVirtualCamera overviewCamera;
        
        public Transform AttackerCameraTransform;
        public Transform DefenderCameraTransform;
        public Transform LightsTransform;

        [SerializeField]
        private GameObject _virtualCamerasParentGO;

        public GameObject obstaclePrefab;

        public List<Tile> Attacker;
        public List<Tile> Defender;

        private Tile _activeTile;
        private Tile _originTile;

        /// <summary>
        /// Starts on the overview camera, so the placement camera stays inactive until
        /// ChangeToPlacement is called.
        /// </summary>
        private void Awake() {
            ChangeToOverview();
        }

        /// <summary>
        /// Info.tiles, Attacker and Defender must each hold at least colCount * rowCount entries in
        /// the same column-major order. With rowCount 4, the tile at col 2, row 1 is entry 9.
        /// Defender tiles get only their coordinates.
        /// </summary>
        public void CalculatePositions() {

            var index = 0;
            for (var col = 0; col < Info.colCount; col++) {
                for (var row = 0; row < Info.rowCount; row++) {
                    // An obstacle tile gets an obstaclePrefab instance fitted to its transform. It
                    // also copies the obstacle ID, so later recolouring keeps the tile Inactive.
                    if (Info.tiles[index].obstacleID.HasValue) {
                        var obstacle = Instantiate(obstaclePrefab);
                        obstacle.transform.SetParent(Attacker[index].transform);
                        obstacle.transform.localPosition = Vector3.zero;
                        obstacle.transform.localScale = Vector3.one;
                        Attacker[index].Info.obstacleID = Info.tiles[index].obstacleID;
                        Attacker[index].ChangeState(Tile.State.Inactive, false);
                        Attacker[index].transform.gameObject.GetComponentInChildren<FormationScreen_TileEffects_Helper>().SetObstacle(); 
                    } else {
                        Attacker[index].ChangeState(Tile.State.Valid, false);
                    }
                
                    Attacker[index].Info.col = col;
                    Attacker[index].Info.row = row;
                    Defender[index].Info.col = col;
                    Defender[index].Info.row = row;

                    index++;
                }
            }
        }

        public void ChangeToPlacement() {
            placementCamera?.gameObject.SetActive(true);
            overviewCamera?.gameObject.SetActive(false);
        }

        public void ChangeToOverview() {
            overviewCamera?.gameObject.SetActive(true);
            placementCamera?.gameObject.SetActive(false);
        }

        public void ShowVirtualCameras() {
            _virtualCamerasParentGO.SetActive(true);
        }

        public void HideVirtualCameras() {
            _virtualCamerasParentGO.SetActive(false);
        }

        /// <summary>
        /// The input is clamped to 0..1. At 0 the camera sits on AttackerCameraTransform, at 1 on
        /// DefenderCameraTransform, and at 0.5 halfway between them. An input of 1.7 is treated as
        /// 1.
        /// </summary>
        public void SetCameraPosition(float position) {
            position = Mathf.Clamp01(position);

            if (!placementCamera || !AttackerCameraTransform || !DefenderCameraTransform) {
                return;
            }
            
            placementCamera.transform.position = Vector3.Lerp(AttackerCameraTransform.position, DefenderCameraTransform.position, position);
        }

        public void Dragging(TileInfo[] tiles, Tile activeTile, Tile originTile) {
            // Skips only when both tiles are non-null and unchanged since the last call. A null
            // active or origin tile always redraws.
            if (activeTile != null && activeTile == _activeTile && originTile != null && originTile == _originTile) {
                return;
            }

            _activeTile = activeTile;
            _originTile = originTile;

            for (var i = 0; i < tiles.Length; i++) {
                var tile = tiles[i];
                var tilePos = GetTilePosition(tile);
                var target = Attacker[tilePos];

                if (target == null)
                    continue;

                // States are combined with |, so a tile can be Valid or Invalid and also Hovering
                // or Placement. An obstacle overrides validity, and a null isValid leaves the tile
                // Valid.
                var newState = Tile.State.Valid;

                if (target.Info.obstacleID.HasValue) {
                    newState = Tile.State.Inactive;
                } else if (tile.isValid.HasValue) {
                    if (!tile.isValid.Value) {
                        newState = Tile.State.Invalid;
                    }
                }

                // The origin tile never gets an overlay. The active tile gets Hovering and every
                // other tile gets Placement. With both tiles null, as from ShowInvalidPositions,
                // every tile gets Placement.
                if (target != originTile) {
                    newState |= target == activeTile ? Tile.State.Hovering : Tile.State.Placement;    
                }

                target.ChangeState(newState, false);
            }
        }

        public int GetTilePosition(TileInfo info) {
            // This matches CalculatePositions, which uses col * rowCount + row.
            return info.col * Info.rowCount + info.row;
        }

        public void ShowInvalidPositions(TileInfo[] tiles) {
            Dragging(tiles, null, null);
        }

        public void HideInvalidPositions() {
            foreach (var tile in Attacker) {
                if (tile.Info.obstacleID.HasValue) {
                    tile?.ChangeState(Tile.State.Inactive, false);
                } 
                else {
                    tile?.ChangeState(tile.Info.isValid.GetValueOrDefault(true) ? Tile.State.Valid : Tile.State.Invalid, false);
                }
            }
        }

        /// <summary>
        /// Finds each tile by column and row with a linear search, so it relies on the coordinates
        /// set by CalculatePositions. Entries with no matching tile are skipped. Unlike the other
        /// updates, it passes true to ChangeState.
        /// </summary>
        public void Reset() {
            if (Info?.tiles == null) {
                return;
            }
            
            foreach (var info in Info.tiles) {
                var tile = Attacker.FirstOrDefault(t => info.col == t.Info.col && info.row == t.Info.row);

                if (tile == null) {
                    continue;
                }

                var newState = Tile.State.Valid;

                if (info.obstacleID.HasValue) {
                    newState = Tile.State.Inactive;
                }
                else if (info.isValid.HasValue) {
                    if (!info.isValid.Value) {
                        newState = Tile.State.Invalid;
                    }
                }

                tile.ChangeState(newState, true);
            }
        }
    }
}
