/*
 * Builds small GameObject setups in the simulated Unity engine, steps frames with Engine, and
 * checks what each scene component leaves on transforms, materials, particles, cameras and UI.
 * xUnit makes a new instance for each test, so the constructor resets Engine and subscribes Record
 * to the static log event, and Dispose unsubscribes and clears simulated Input. Many tests build
 * the object inactive, add the component, set its fields and only then activate it, so the
 * component's enable-time code sees the assigned references. Expected numbers assume one frame is
 * 1/30 s: 30 frames make one second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using CaldaNex.Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace CaldaNex.Tests
{
    /// <summary>
    /// The MonoBehaviours the game's scenes hold by themselves (cameras, art helpers, layout
    /// helpers): their lifecycle under the Unity stand-in and what each computes.
    /// </summary>
    public class SceneComponentTests : IDisposable
    {
        /// <summary>
        /// Holds the text of every Exception-type log written while this test runs; most tests end
        /// by asserting it is empty.
        /// </summary>
        private readonly List<string> _exceptions = new List<string>();

        /// <summary>
        /// The engine is reset before Record is attached, so logs from the reset itself are not
        /// captured.
        /// </summary>
        public SceneComponentTests()
        {
            Engine.Reset();
            Application.logMessageReceived += Record;
        }

        /// <summary>
        /// Without the unsubscribe, the static event would keep calling Record on finished test
        /// instances. Clearing Input drops keys and touches a test set, so they do not carry into
        /// the next test.
        /// </summary>
        public void Dispose()
        {
            Application.logMessageReceived -= Record;
            Input.Clear();
        }

        /// <summary>
        /// Warnings and plain errors are ignored; only LogType.Exception counts as a failure.
        /// </summary>
        private void Record(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Exception) _exceptions.Add(condition);
        }

        /// <summary>
        /// Components passed here are added while the object is already active, so their Awake and
        /// OnEnable run before the test can set any fields.
        /// </summary>
        private static GameObject Make(string name, params Type[] components)
        {
            return new GameObject(name, components);
        }

        /// <summary>
        /// Passing false to SetParent keeps the child's local position, rotation and scale as
        /// created, rather than its world values.
        /// </summary>
        private static GameObject Under(GameObject parent, string name, params Type[] components)
        {
            var go = new GameObject(name, components);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>The components that need nothing but the references the editor fills in.</summary>
        [Theory]
        [InlineData(typeof(CameraController))]
        [InlineData(typeof(FreeCamTrackCamSwapper))]
        [InlineData(typeof(CameraHolder))]
        [InlineData(typeof(CardRarity_AnimationHelper))]
        [InlineData(typeof(ParticleSystem_Helper))]
        [InlineData(typeof(FormationScreen_TileEffects_Helper))]
        [InlineData(typeof(SimpleRotator))]
        [InlineData(typeof(TraceAroundParent))]
        [InlineData(typeof(TrailRendererExtension))]
        [InlineData(typeof(TiledContentRescaler))]
        [InlineData(typeof(VerticalContentRescaler))]
        [InlineData(typeof(AspectRatioFixer))]
        [InlineData(typeof(AspectRatioLimiter))]
        [InlineData(typeof(HideIfExternal))]
        [InlineData(typeof(DestroyIfExternal))]
        public void RunsItsLifecycleUnderTheStandIn(Type component)
        {
            // Every component gets a RectTransform so the layout helpers among them find one.
            GameObject go = Make(component.Name, typeof(RectTransform));
            // The AspectRatio helpers write to an AspectRatioFitter on their object, as
            // AspectRatioHelpersFollowTheScreen shows, so one is added for them.
            if (component.Name.StartsWith("AspectRatio")) go.AddComponent<AspectRatioFitter>();
            // Kept inactive so Placeholders.Fill can set the serialized references before the
            // component's Awake and OnEnable run.
            go.SetActive(false);
            go.AddComponent(component);
            Player.Placeholders.Fill(go);
            go.SetActive(true);

            // Forty frames carry each component through Start and well over a second of Update
            // calls.
            Engine.Frames(40);

            Assert.Empty(_exceptions);
        }

        [Fact]
        public void SimpleRotatorTurnsAboutX()
        {
            // Added through Make, so the component is already enabled. Only speed is set
            // afterwards.
            var rotator = Make("Rotator", typeof(SimpleRotator)).GetComponent<SimpleRotator>();
            rotator.speed = 30f;

            Engine.Frames(15);

            // Traced: 30 degrees per second × 15 frames × 1/30 s = 15 degrees about x.
            Assert.Equal(15f, rotator.transform.eulerAngles.x, 2);
        }

        [Fact]
        public void ScrollingTextureMovesTheDetailMapOffset()
        {
            // The material is assigned after the component was added, so only per-frame code that
            // reads scrollingMaterial is exercised here.
            var scrolling = Make("Water", typeof(ScrollingTexture)).GetComponent<ScrollingTexture>();
            scrolling.scrollingMaterial = new Material(Shader.Find("Standard"));
            scrolling.scrollDirection = new Vector2(1f, 0.5f);
            scrolling.scrollSpeed = 0.6f;

            Engine.Frames(30);

            // Traced: 30 frames make 1 s, and direction (1, 0.5) × speed 0.6 × 1 s gives the
            // offset (0.6, 0.3).
            Vector2 offset = scrolling.scrollingMaterial.GetTextureOffset("_DetailAlbedoMap");
            Assert.Equal(0.6f, offset.x, 3);
            Assert.Equal(0.3f, offset.y, 3);
        }

        [Fact]
        public void CameraControllerLeavesOnlyTheChosenCameraOn()
        {
            var controller = Make("Cameras", typeof(CameraController)).GetComponent<CameraController>();
            controller.start = Make("Start");
            controller.overview = Make("Overview");
            controller.cm2 = Make("CM2");
            controller.cm3 = Make("CM3");

            // Each switch method turns on its own camera object and turns the other three off,
            // whatever their state before.
            controller.ToCM2();
            Assert.Equal(new[] { false, false, true, false }, new[] { controller.start, controller.overview, controller.cm2, controller.cm3 }.Select(c => c.activeSelf));
            // After the second switch, CM2, which the first switch turned on, is off again.
            controller.ToOverview();
            Assert.Equal(new[] { false, true, false, false }, new[] { controller.start, controller.overview, controller.cm2, controller.cm3 }.Select(c => c.activeSelf));
        }

        [Fact]
        public void FreeCamTrackCamSwapperSwapsTheCameras()
        {
            var swapper = Make("Swapper", typeof(FreeCamTrackCamSwapper)).GetComponent<FreeCamTrackCamSwapper>();
            swapper.freeCamera = Make("Free");
            swapper.trackCamera = Make("Track");
            swapper.freeCamAlertText = Make("Alert");
            // After the first frame the swapper's starting state holds: the track camera is on,
            // and the free camera and its alert are off.
            Engine.Frames(1);
            Assert.Equal((false, true, false), (swapper.freeCamera.activeSelf, swapper.trackCamera.activeSelf, swapper.freeCamAlertText.activeSelf));

            // Swapping inverts all three: the free camera and alert are on, and the track camera
            // is off.
            swapper.SwapCamera();
            Engine.Frames(1);

            Assert.Equal((true, false, true), (swapper.freeCamera.activeSelf, swapper.trackCamera.activeSelf, swapper.freeCamAlertText.activeSelf));
        }

        [Fact]
        public void HangarEquipmentCameraFollowsTheEquipmentView()
        {
            // This object is never handed to the controller. Only its presence in the scene
            // matters, and destroying it later turns the equipment camera off.
            GameObject equipment = Make("Equipment");
            GameObject holder = Make("Hangar");
            holder.SetActive(false);
            var controller = holder.AddComponent<GuardHangar_VirtualCameraController>();
            controller.equipmentCameraObject = Under(holder, "EquipmentCamera");
            holder.SetActive(true);
            // Right after enabling, the equipment camera is off.
            Assert.False(controller.equipmentCameraObject.activeSelf);

            // Within 16 frames, about half a second, the controller has turned the camera on.
            Engine.Frames(16);
            Assert.True(controller.equipmentCameraObject.activeSelf);

            UnityEngine.Object.Destroy(equipment);
            // Two frames let the destroy complete and let the controller notice the object is
            // gone.
            Engine.Frames(2);
            Assert.False(controller.equipmentCameraObject.activeSelf);
        }

        [Fact]
        public void TouchRotationTurnsTheTargetWithTheFingerAndResetsWhenHidden()
        {
            GameObject go = Make("Rotation");
            // Inactive until target and speed are set, so enabling sees them.
            go.SetActive(false);
            var rotation = go.AddComponent<TouchRotation>();
            rotation.target = Make("Guard").transform;
            rotation.speed = 3f;
            go.SetActive(true);
            Engine.Frames(1);

            // Pressed records where the finger started. Rotate then reads the new touch and turns
            // the target about y.
            Input.SetTouches(new Touch { position = new Vector2(100, 0) });
            rotation.Pressed();
            Input.SetTouches(new Touch { position = new Vector2(40, 0) });
            rotation.Rotate();
            // The finger moves 60 pixels left (100 to 40). The expected 6 degrees matches 60 ×
            // speed 3 × 1/30 s.
            Assert.Equal(6f, rotation.target.eulerAngles.y, 2);

            // Disabling the component's object puts the target's local rotation back to identity.
            go.SetActive(false);
            Assert.Equal(Quaternion.identity, rotation.target.localRotation);
        }

        [Fact]
        public void SwipeControlTellsTheDirectionOfALongEnoughSwipe()
        {
            var swipe = Make("Swipe", typeof(SwipeControl)).GetComponent<SwipeControl>();
            var seen = new List<string>();
            swipe.OnSwipeLeft.AddListener(() => seen.Add("left"));
            swipe.OnSwipeRight.AddListener(() => seen.Add("right"));
            swipe.OnSwipeUp.AddListener(() => seen.Add("up"));
            swipe.OnSwipeDown.AddListener(() => seen.Add("down"));

            // Feeds pointer-down and pointer-up straight into the component without an
            // EventSystem; only the positions matter.
            void Swipe(Vector2 from, Vector2 to)
            {
                swipe.OnPointerDown(new PointerEventData(null) { position = from });
                swipe.OnPointerUp(new PointerEventData(null) { position = to });
            }

            // A move of 400 left and 20 up counts as left, because the larger axis decides the
            // direction.
            Swipe(new Vector2(500, 500), new Vector2(100, 520));
            // A move of 10 right and 400 up counts as up.
            Swipe(new Vector2(500, 500), new Vector2(510, 900));
            // A move of 50 by 20 raises no event, so a swipe this short is dropped. That is why
            // only two names are seen.
            Swipe(new Vector2(500, 500), new Vector2(550, 520));

            Assert.Equal(new[] { "left", "up" }, seen);
        }

        [Fact]
        public void SwipeNamesTheWayTheFingerMovedUpOrDown()
        {
            // Unlike SwipeControl, this component reads Input touches in its frame updates, not
            // pointer callbacks.
            var swipe = Make("Swipe", typeof(CaldaNex.Components.Swipe)).GetComponent<CaldaNex.Components.Swipe>();
            var seen = new List<string>();
            swipe.OnSwipeUp.AddListener(() => seen.Add("up"));
            swipe.OnSwipeDown.AddListener(() => seen.Add("down"));

            foreach (float endY in new[] { 100f, 900f })
            {
                // Began and Ended are given in separate frames, so the component sees the start
                // and the end as two updates.
                Input.SetTouches(new Touch { position = new Vector2(500, 500), phase = TouchPhase.Began });
                Engine.Frames(1);
                Input.SetTouches(new Touch { position = new Vector2(500, endY), phase = TouchPhase.Ended });
                Engine.Frames(1);
            }

            // The end at y 100 (below the 500 start) gives down, then the end at y 900 gives up.
            Assert.Equal(new[] { "down", "up" }, seen);
        }

        [Fact]
        public void ScreenShakeSwitchesTheNoiseForItsDuration()
        {
            // The virtual camera carries the Perlin noise stage whose profile and gain the shake
            // component switches.
            var vcam = Make("Vcam", typeof(CinemachineVirtualCamera), typeof(CinemachineBasicMultiChannelPerlin));
            var perlin = vcam.GetComponent<CinemachineBasicMultiChannelPerlin>();
            GameObject camera = Make("Camera", typeof(Camera), typeof(CinemachineBrain));
            // Inactive until the brain, both noise profiles, gain and duration are assigned.
            camera.SetActive(false);
            var shake = camera.AddComponent<VirtualCamera_ScreenShake>();
            shake.cameraBrain = camera.GetComponent<CinemachineBrain>();
            shake.cameraSway = ScriptableObject.CreateInstance<NoiseSettings>();
            shake.cameraShake = ScriptableObject.CreateInstance<NoiseSettings>();
            shake.amplitudeGain = 3f;
            shake.shakeDuration = 0.5f;
            camera.SetActive(true);
            Engine.Frames(1);
            // When not shaking, the sway profile is on the noise stage.
            Assert.Same(shake.cameraSway, perlin.m_NoiseProfile);

            // Within two frames the shake profile and the configured 3× gain are in place.
            shake.TEST_Shake();
            Engine.Frames(2);
            Assert.Same(shake.cameraShake, perlin.m_NoiseProfile);
            Assert.Equal(3f, perlin.m_AmplitudeGain);

            // Twenty more frames make 22 in all, about 0.73 s, past the 0.5 s duration. The sway
            // profile comes back with gain 1 and shaking cleared.
            Engine.Frames(20);
            Assert.Same(shake.cameraSway, perlin.m_NoiseProfile);
            Assert.Equal(1f, perlin.m_AmplitudeGain);
            Assert.False(shake.shaking);
        }

        [Fact]
        public void SourceCraneRunsOutThenBackInOverItsTravelTime()
        {
            // The crane only needs an Animator; it drives the "CraneMovement" float on its own
            // from enable onwards.
            GameObject go = Make("Crane");
            go.SetActive(false);
            var crane = go.AddComponent<SourceScene_CraneController>();
            crane.anim = go.AddComponent<Animator>();
            go.SetActive(true);

            // At 1/30 s per frame the checks fall at 121, 250 and 390 frames, about 4, 8.3 and 13
            // s. The value rises to 0.8 and comes back to 0.4, checked with a looser precision at
            // the end.
            Engine.Frames(121);
            Assert.Equal(0.4f, crane.anim.GetFloat("CraneMovement"), 2);
            Engine.Frames(129);
            Assert.Equal(0.8f, crane.anim.GetFloat("CraneMovement"), 3);
            Engine.Frames(140);
            Assert.Equal(0.4f, crane.anim.GetFloat("CraneMovement"), 1);
        }

        [Fact]
        public void ArtHelpersSetTheirAnimatorAndParticles()
        {
            GameObject card = Make("Card");
            // The card stays inactive until both helpers have their animator, particle system and
            // values, so enabling applies them.
            card.SetActive(false);
            var rarity = card.AddComponent<CardRarity_AnimationHelper>();
            rarity.anim = card.AddComponent<Animator>();
            rarity.animationEffectIndex = 2;
            var particles = card.AddComponent<ParticleSystem>();
            var helper = card.AddComponent<ParticleSystem_Helper>();
            helper.pSystem = particles;
            helper.mainColor = Color.red;
            helper.maxParticles = 12;
            helper.rateOverTime = 4f;
            card.SetActive(true);
            Engine.Frames(1);

            // The rarity index is written to the "EffectSize" integer.
            Assert.Equal(2, rarity.anim.GetInteger("EffectSize"));
            // The particle helper copies start colour, max particles and emission rate into the
            // system's modules, and turns emission on.
            Assert.Equal(Color.red, particles.main.startColor.color);
            Assert.Equal(12, particles.main.maxParticles);
            Assert.Equal(4f, particles.emission.rateOverTime.constant);
            Assert.True(particles.emission.enabled);

            GameObject tile = Make("Tile");
            tile.SetActive(false);
            var effects = tile.AddComponent<FormationScreen_TileEffects_Helper>();
            effects.effectParticleSystem = tile.AddComponent<ParticleSystem>();
            effects.enemyColors = new[] { Color.red, Color.yellow };
            tile.SetActive(true);
            // SetObstacle is called directly after enabling, with no frame between.
            effects.SetObstacle();

            ParticleSystem.MinMaxGradient obstacle = effects.effectParticleSystem.main.startColor;
            Assert.Equal(ParticleSystemGradientMode.TwoColors, obstacle.mode);
            // The obstacle look is a two-colour random start colour made of the first two enemy
            // colours.
            Assert.Equal((Color.red, Color.yellow), (obstacle.colorMin, obstacle.colorMax));
        }

        [Fact]
        public void StarLevelShowsTheMaterialAndMeshOfItsLevel()
        {
            GameObject guard = Make("Guard");
            guard.SetActive(false);
            var stars = guard.AddComponent<Guard_StarLevel_VisualController>();
            // Base and star meshes are children of the guard, added while it is still inactive.
            stars.baseMesh = Under(guard, "Base", typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
            // Materials are named Star1 to Star3, so the name shows which list entry was used.
            stars.starLevelMaterials = Enumerable.Range(1, 3).Select(i => new Material(Shader.Find("Standard")) { name = "Star" + i }).ToList();
            stars.starLevelMeshes = Enumerable.Range(1, 3).Select(i => Under(guard, "Stars" + i, typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>()).ToList();
            stars.maxStarLevel = 3;
            stars.currentStarLevel = 2;
            guard.SetActive(true);

            Engine.Frames(1);

            Assert.Equal("Star2", stars.baseMesh.sharedMaterial.name);
            // At star level 2 the base mesh takes the second material, and only the second star
            // mesh stays enabled.
            Assert.Equal(new[] { false, true, false }, stars.starLevelMeshes.Select(m => m.enabled));
        }

        [Fact]
        public void FusionChargeSwapperShowsTheChosenChargeOnly()
        {
            // Added active through Make; the swap is driven only by calling FusionChargeSwap.
            var swapper = Make("Fusion", typeof(FusionChargeSwapper)).GetComponent<FusionChargeSwapper>();
            swapper.fusionChargeParticle = new List<GameObject> { Make("Charge1"), Make("Charge2") };
            swapper.fusionSelector = Make("Selector", typeof(Dropdown)).GetComponent<Dropdown>();
            // Three dropdown options for two prefabs: value 2 spawns a clone of the second prefab,
            // and value 0 spawns nothing.
            swapper.fusionSelector.options = new List<Dropdown.OptionData> { new Dropdown.OptionData("0"), new Dropdown.OptionData("1"), new Dropdown.OptionData("2") };

            swapper.fusionSelector.value = 2;
            swapper.FusionChargeSwap();
            // A frame passes before counting so that created and destroyed objects are settled.
            Engine.Frames(1);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name == "Charge2(Clone)");

            swapper.fusionSelector.value = 0;
            swapper.FusionChargeSwap();
            Engine.Frames(1);
            // Choosing value 0 removes the clone made before and adds none.
            Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name.EndsWith("(Clone)"));
        }

        [Fact]
        public void TrailWidthFallsFromOriginToEnd()
        {
            GameObject go = Make("Trail", typeof(TrailRenderer));
            go.SetActive(false);
            var trail = go.AddComponent<TrailRendererExtension>();
            trail.tRenderer = go.GetComponent<TrailRenderer>();
            go.SetActive(true);
            Engine.Frames(1);

            Keyframe[] keys = trail.tRenderer.widthCurve.keys;
            // The width curve runs from 2 at the trail's origin (time 0) to 0.5 at its end (time
            // 1).
            Assert.Equal((0f, 2f), (keys[0].time, keys[0].value));
            Assert.Equal((1f, 0.5f), (keys[1].time, keys[1].value));
        }

        [Fact]
        public void CameraHolderKeepsTheFirstHolder()
        {
            // The first holder to wake becomes Instance. A later one does not replace it.
            var first = Make("Holder", typeof(CameraHolder)).GetComponent<CameraHolder>();
            Make("Holder2", typeof(CameraHolder));

            Assert.Same(first, CameraHolder.Instance);
        }

        [Fact]
        public void ContentRescalersStackTheirChildrenAndSizeTheContent()
        {
            GameObject list = Make("List", typeof(RectTransform), typeof(VerticalContentRescaler));
            var vertical = list.GetComponent<VerticalContentRescaler>();
            // Vertical layout: rows start 10 below the top, with 5 between rows.
            vertical.TopBuffer = 10;
            vertical.SpaceBuffer = 5;
            foreach (float height in new[] { 100f, 50f })
            {
                ((RectTransform)Under(list, "Row", typeof(RectTransform)).transform).sizeDelta = new Vector2(300, height);
            }

            GameObject grid = Make("Grid", typeof(RectTransform), typeof(TiledContentRescaler));
            var tiled = grid.GetComponent<TiledContentRescaler>();
            // Tiled layout: two columns of 100×100 tiles, with 10 between tiles.
            tiled.columns = 2;
            tiled.SpaceBuffer = 10;
            for (int i = 0; i < 3; i++)
            {
                ((RectTransform)Under(grid, "Tile", typeof(RectTransform)).transform).sizeDelta = new Vector2(100, 100);
            }

            Engine.Frames(1);

            // Traced: row 1 at y −10, row 2 at −(10 + 100 + 5) = −115. The expected height of 175
            // is 10 more than the 165 from the top buffer, rows and gap.
            Assert.Equal(new[] { -10f, -115f }, list.transform.Cast<RectTransform>().Select(r => r.anchoredPosition.y));
            Assert.Equal(175f, ((RectTransform)list.transform).rect.height);
            // Each step is tile plus gap, 110. The third tile wraps to column 0 of row 2, so two
            // rows give the expected height of 230.
            Assert.Equal(new[] { new Vector2(0, 0), new Vector2(110, 0), new Vector2(0, -110) }, grid.transform.Cast<RectTransform>().Select(r => r.anchoredPosition));
            Assert.Equal(230f, ((RectTransform)grid.transform).rect.height);
        }

        [Fact]
        public void ScrollViewSizerFitsTheGridsRows()
        {
            GameObject content = Make("Content", typeof(RectTransform), typeof(GridLayoutGroup));
            var layout = content.GetComponent<GridLayoutGroup>();
            layout.cellSize = new Vector2(100, 100);
            layout.spacing = new Vector2(10, 10);
            for (int i = 0; i < 4; i++) Under(content, "Item", typeof(RectTransform));

            // Called on a plain instance with no frames stepped, so SetHeight must size the
            // content immediately.
            new ScrollViewSizer().SetHeight(content.transform, 2);

            // The expected 220 equals 2 × (cell 100 + spacing 10).
            Assert.Equal(220f, ((RectTransform)content.transform).sizeDelta.y);
        }

        [Fact]
        public void AspectRatioHelpersFollowTheScreen()
        {
            GameObject go = Make("Fitted", typeof(RectTransform), typeof(AspectRatioFitter));
            go.SetActive(false);
            go.AddComponent<AspectRatioFixer>();
            go.SetActive(true);
            // The fixer sets the fitter to the screen's width over height, here 1080 / 1920 =
            // 0.5625.
            Assert.Equal(1080f / 1920f, go.GetComponent<AspectRatioFitter>().aspectRatio, 4);

            GameObject limited = Make("Limited", typeof(RectTransform), typeof(AspectRatioFitter));
            limited.SetActive(false);
            var limiter = limited.AddComponent<AspectRatioLimiter>();
            // The limit is a private field, so it is set by reflection while the object is still
            // inactive.
            typeof(AspectRatioLimiter).GetField("_maxAspectRatio", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(limiter, 0.5f);
            limited.SetActive(true);
            // The 0.5625 screen ratio is above the 0.5 limit, so the fitter is held at 0.5.
            Assert.Equal(0.5f, limited.GetComponent<AspectRatioFitter>().aspectRatio);
        }

        [Fact]
        public void ExternalOnlyObjectsAreHiddenOrRemoved()
        {
            GameObject hidden = Make("Hidden", typeof(HideIfExternal));
            GameObject removed = Make("Removed", typeof(DestroyIfExternal));
            // One frame is enough for both components to act.
            Engine.Frames(1);

            Assert.False(hidden.activeSelf);
            // The check uses Unity's overloaded ==, under which a destroyed object compares equal
            // to null.
            Assert.True(removed == null);
        }

        [Fact]
        public void SpawnPointMoverFollowsTheOccupiedSpawnPoints()
        {
            GameObject first = Make("Spawn1");
            GameObject second = Make("Spawn2");
            // A spawn point counts as occupied when it has a child named "Guard(Clone)"; "No
            // Guard(Clone)" does not count.
            GameObject firstGuard = Under(first, "Guard(Clone)");
            Under(second, "No Guard(Clone)");
            GameObject go = Make("Mover");
            go.SetActive(false);
            var mover = go.AddComponent<SpawnPointMover>();
            mover.spawnPoint1 = first;
            mover.spawnPoint2 = second;
            go.SetActive(true);

            // With spawn point 1 occupied, the mover sits at z 5.
            Engine.Frames(1);
            Assert.Equal(5f, mover.transform.position.z);

            // Renaming the children moves occupancy to spawn point 2. The next frame the mover
            // goes to z −5, so occupancy is re-read each frame.
            firstGuard.name = "No Guard(Clone)";
            second.transform.GetChild(0).name = "Guard(Clone)";
            Engine.Frames(1);
            Assert.Equal(-5f, mover.transform.position.z);
        }

        [Fact]
        public void ShaderControlsWriteTheirMaterialsProperties()
        {
            GameObject circle = Make("Circle", typeof(MeshRenderer));
            circle.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Circle"));
            // No frames are stepped: the property setters write to the material at once.
            var control = circle.AddComponent<CircleShaderControl>();
            control.MainColor = Color.green;
            control.Segments = 6;
            control.Fill = 0.25f;
            Material material = circle.GetComponent<MeshRenderer>().material;
            // MainColor, Segments and Fill land in "_BoundColor", "_Segments" and "_Fill".
            Assert.Equal((Color.green, 6, 0.25f), (material.GetColor("_BoundColor"), material.GetInt("_Segments"), material.GetFloat("_Fill")));

            GameObject ghost = Make("Ghost", typeof(MeshRenderer));
            ghost.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
            var toggle = ghost.AddComponent<MaterialTransparencyToggle>();
            // Setting Color writes "_Color", and Alpha reads back its alpha of 0.5.
            toggle.Color = new Color(1, 0, 0, 0.5f);
            Assert.Equal(new Color(1, 0, 0, 0.5f), ghost.GetComponent<MeshRenderer>().material.GetColor("_Color"));
            Assert.Equal(0.5f, toggle.Alpha);
        }

        [Fact]
        public void FreeCameraMovesWhileItsKeyIsHeld()
        {
            GameObject go = Make("FreeCam", typeof(Rigidbody));
            // The Rigidbody must exist before the camera component enables; the key and speed are
            // set while inactive.
            go.SetActive(false);
            var free = go.AddComponent<FreeMovementCamera>();
            free.forwardKey = KeyCode.W;
            free.moveSpeed = 4f;
            go.SetActive(true);

            Input.SetKey(KeyCode.W, true);
            Engine.Frames(1);
            // Holding the forward key gives a velocity of moveSpeed along z.
            Assert.Equal(new Vector3(0, 0, 4f), go.GetComponent<Rigidbody>().velocity);

            Input.SetKey(KeyCode.W, false);
            Engine.Frames(1);
            // With the key released, the velocity goes back to zero instead of keeping the last
            // value.
            Assert.Equal(Vector3.zero, go.GetComponent<Rigidbody>().velocity);
        }

        [Fact]
        public void BattlegroundCameraFramesTheGuardsAndItsReferencePoints()
        {
            var controller = Make("BattleCamera", typeof(BattleGroundCameraController)).GetComponent<BattleGroundCameraController>();
            controller.battleSceneCamera = Make("Camera", typeof(Camera)).GetComponent<Camera>();
            controller.targetGroup = Make("Group", typeof(CinemachineTargetGroup)).GetComponent<CinemachineTargetGroup>();
            Transform centre = Make("Centre").transform;
            controller.cameraReferenceTargets = new[] { new CinemachineTargetGroup.Target { target = centre, radius = 2, weight = 0.5f } };
            GameObject guard = Make("Guard");

            // Initialising adds a CinemachineBrain to the battle camera.
            controller.InitialiseBattleCamera();
            // The new group lists the given guards first, then the reference targets.
            controller.SetNewTargetGroup(new List<GameObject> { guard });
            Assert.NotNull(controller.battleSceneCamera.GetComponent<CinemachineBrain>());
            Assert.Equal(new[] { guard.transform, centre }, controller.GetCurrentTargets().Select(t => t.target));

            GameObject enemy = Make("Enemy");
            controller.AddTarget(enemy);
            // Targets added later get radius 1 and weight 1, unlike the reference target's 2 and
            // 0.5.
            Assert.Contains(controller.GetCurrentTargets(), t => t.target == enemy.transform && t.radius == 1 && t.weight == 1);
        }

        [Fact]
        public void FormationBoardShowsAnObstacleThroughItsTileEffect()
        {
            // The backend patches the synced formation grid so tile 8 has obstacle 1 before the
            // game starts.
            using (new Backend(("SYNC_METAS", data => data["syncLogs"]["Grids"]["docs"]["docsAdded"][0]["tiles"][8]["obstacleID"] = 1)))
            {
                var game = new Game();
                Application.logMessageReceived += Record;
                // The game goes from start-up to the lounge, then tapping the formation tile opens
                // the formation screen.
                Assert.True(game.WaitFor(States.Lounge, 3000));
                game.Run("tap " + FormationTests.Tile(0, "Formation"));
                Assert.True(game.WaitFor(States.Formation));
                // The board is only checked once the view reports loading complete.
                Assert.True(Engine.RunUntil(() => game.View.IsLoadingCompleted, 900));

                // Tile_2_2 on the attacker grid shows the patched obstacle: its tile effect uses
                // the two-colour start colour that SetObstacle sets.
                var effect = GameObject.Find("_root/FormationGrid/Attacker/Tile_2_2/TileEffects").GetComponent<FormationScreen_TileEffects_Helper>();
                Assert.Equal(ParticleSystemGradientMode.TwoColors, effect.effectParticleSystem.main.startColor.mode);
                Assert.Empty(_exceptions);
            }
        }
    }
}
