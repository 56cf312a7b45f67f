/*
 * Adds a MelonLoader mod that lets the player adjust the rig screen camera from an in-game overlay
 * and a BoneMenu entry. On each scene load, and from the update loop if no search has run yet, it
 * looks up the third-person camera controller, the rig screen options and the data manager, and
 * stores them in fields that the menu code reads. Right mouse toggles a window whose general
 * settings are held in fields until Apply pushes them to the scene. The third-person offsets and
 * the spectator follow act directly while the window is open. The player's face and hair meshes
 * are hidden on every scene load.
 */
using MelonLoader;
using System;
using ModThatIsNotMod.BoneMenu;
using StressLevelZero.Props.Weapons;
using StressLevelZero;
using UnityEngine;
using ModThatIsNotMod;

[assembly: MelonInfo(typeof(CameraV1.CameraV1), CameraV1.BuildInfo.Name, CameraV1.BuildInfo.Version, CameraV1.BuildInfo.Author, CameraV1.BuildInfo.DownloadLink)]

namespace CameraV1
{
    public class CameraV1 : MelonMod
    {
        /// <summary>
        /// Set true at the end of every search, whether or not anything was found, and never reset,
        /// so it only records that a search has run.
        /// </summary>
        bool FoundCamAndScreen = false;
        bool UIEnabled = false;
        /// <summary>
        /// Held post-processing state; it starts false, so pressing Apply before ticking the toggle
        /// turns every post-processing layer and volume off.
        /// </summary>
        bool PostToggleValue = false;
        /// <summary>
        /// Held head visibility, pushed to the face and hair meshes only by Apply.
        /// </summary>
        bool ShowHead;
        /// <summary>
        /// Held field of view, seeded from the main camera on each scene load and written to
        /// cameras only by Apply.
        /// </summary>
        float FOVSliderValue;
        /// <summary>
        /// Rate for the spectator follow lerp; the slider keeps it between 0.1 and 10.
        /// </summary>
        float FollowSpeed=1;
        /// <summary>
        /// Held maximum speed for FlyingGun objects, ranging from 0 to 10; it starts at 0, so Apply
        /// without moving the slider sets every gun's maxSpeed to 0.
        /// </summary>
        float NimbusSliderValue;
        /// <summary>
        /// These five values are captured from the controller at each search, and the Reset button
        /// writes them back. A later search recaptures whatever the controller holds at that
        /// moment.
        /// </summary>
        float OriginalRightDistance;
        float OriginalUpDistance;
        float OriginalCamDistance;
        float OriginalMoveSpeed;
        float OriginalLookSpeed;
        bool FollowEnabled;
        Vector3 MouseClickPosition;
        ThirdPersonCameraController ThirdPerson;
        /// <summary>
        /// Never cleared when a search fails, so it keeps pointing at the component found earlier.
        /// </summary>
        RigScreenOptions screenOptions;
        Data_Manager dataManager;


        public override void OnApplicationStart()
        {
            
            MelonLogger.Msg("Use Right Mouse To Open/Close Menu");

            // Make Menu
            MenuCategory Main = MenuManager.CreateCategory("CameraPlus", Color.yellow);
            MenuCategory SpectatorCategory = Main.CreateSubCategory("Spectator",Color.white);
            // Does nothing unless the screen is in spectator mode; otherwise it snaps the
            // spectator camera to the player's head position and rotation.
            SpectatorCategory.CreateFunctionElement("Set Camera Position", Color.white,() => {if (screenOptions != null && screenOptions.m_Options.cameraMode == RigScreenOptions.Options.CameraMode.SPECTATOR) { screenOptions.cam.transform.position = Player.GetPlayerHead().transform.position; screenOptions.cam.transform.rotation = Player.GetPlayerHead().transform.rotation; } });
        }

        public override void OnSceneWasLoaded(int buildIndex, string sceneName)
        {
            FindCamAndScreen();


            // The null-conditional operator leaves GeoGrp null when the rig object is absent, and
            // the three calls below are then skipped.
            Transform GeoGrp = GameObject.Find("[RigManager (Default Brett)]")?.transform.Find("[SkeletonRig (GameWorld Brett)]/Brett@neutral/geoGrp");
            GeoGrp?.Find("brett_face").gameObject.SetActive(false);
            GeoGrp?.Find("brett_hairCap").gameObject.SetActive(false);
            GeoGrp?.Find("brett_hairCards").gameObject.SetActive(false);

            // Matches the meshes just hidden, so the Head toggle starts unticked.
            ShowHead = false;
            // Seeding from the main camera stops the first Apply from pushing a field of view of
            // 0.
            FOVSliderValue = Camera.main.fieldOfView;

        }

        public override void OnUpdate()
        {
            // The menu cannot open until a search for the camera and screen has found the screen.
            if (Input.GetKeyDown(KeyCode.Mouse1) && FoundCamAndScreen && screenOptions != null) 
            {
                UIEnabled = !UIEnabled;
                MouseClickPosition =Input.mousePosition;
            }

            // Usually skipped, because OnSceneWasLoaded already ran a search and set the flag.
            if (!FoundCamAndScreen) FindCamAndScreen();
        }


        /// <summary>
        /// Unity can call this several times per frame, once per GUI event, so the slider writes
        /// and the spectator rotation below run on each of those calls.
        /// </summary>
        public override void OnGUI()
        {
            if (UIEnabled)
            {
                
                GUILayoutOption[] Null = null;
                // Centres a 500 by 800 area; on a 1920 by 1080 screen it starts at x 710, y 140.
                GUILayout.BeginArea(new Rect(Screen.width / 2 - 250, Screen.height / 2 - 400, 500f, 800f));
                GUILayout.Box("Modes:", Null);
                // Shows the current mode's enum name and lets the screen component advance to its
                // next mode.
                if (GUILayout.Button("Change Mode (" + Enum.GetName(typeof(RigScreenOptions.Options.CameraMode),screenOptions.m_Options.cameraMode) + ")", Null))
                {
                    screenOptions.ToggleCameraMode();
                }
                GUILayout.Box("Settings: ", Null);
                GUILayout.Label("Nimbus Gun Speed:" + Mathf.Round(NimbusSliderValue).ToString(), Null);
                NimbusSliderValue = GUILayout.HorizontalSlider(NimbusSliderValue, 0f, 10f, Null);
                GUILayout.Label("Fov:" + Mathf.Round(FOVSliderValue).ToString(), Null);
                FOVSliderValue = GUILayout.HorizontalSlider(FOVSliderValue, 0f, 200f, Null);
                GUILayout.Label("Post Processing:" + PostToggleValue.ToString(), Null);
                PostToggleValue = GUILayout.Toggle(PostToggleValue, "Enabled", Null);
                GUILayout.Label("Head:" + ShowHead.ToString(), Null);
                ShowHead = GUILayout.Toggle(ShowHead, "Enabled", Null);
                // Searches the scene at the moment of the click, so objects spawned later keep
                // their own values until Apply is pressed again.
                if (GUILayout.Button("Apply", Null))
                {
                    foreach (FlyingGun gun in GameObject.FindObjectsOfType<FlyingGun>())
                    {
                        gun.maxSpeed = NimbusSliderValue;
                    }
                    foreach (Camera cam in GameObject.FindObjectsOfType<Camera>())
                    {
                        cam.fieldOfView = FOVSliderValue;
                    }
                    foreach (UnityEngine.Rendering.PostProcessing.PostProcessLayer post in GameObject.FindObjectsOfType<UnityEngine.Rendering.PostProcessing.PostProcessLayer>())
                    {
                        post.enabled = PostToggleValue;
                    }
                    foreach (UnityEngine.Rendering.PostProcessing.PostProcessVolume post in GameObject.FindObjectsOfType<UnityEngine.Rendering.PostProcessing.PostProcessVolume>())
                    {
                        post.enabled = PostToggleValue;
                    }
                    Transform GeoGrp = GameObject.Find("[RigManager (Default Brett)]")?.transform.Find("[SkeletonRig (GameWorld Brett)]/Brett@neutral/geoGrp");
                    GeoGrp?.Find("brett_face").gameObject.SetActive(ShowHead);
                    GeoGrp?.Find("brett_hairCap").gameObject.SetActive(ShowHead);
                    GeoGrp?.Find("brett_hairCards").gameObject.SetActive(ShowHead);

                }
                // Only the current mode's panel is drawn; OFF adds nothing.
                switch (screenOptions.m_Options.cameraMode)
                {
                    case RigScreenOptions.Options.CameraMode.OFF:
                        break;
                    case RigScreenOptions.Options.CameraMode.FOLLOW:
                        if (ThirdPerson != null)
                        {
                            GUILayout.Box("Third Person Camera", Null);
                            // These controls write straight to the controller, so changes take
                            // effect without Apply.
                            ThirdPerson.enabled = GUILayout.Toggle(ThirdPerson.enabled, "Enabled", Null);
                            GUILayout.Label("Offset:", Null);
                            GUILayout.Label(string.Format("X: {0}", ThirdPerson.rightDistance), Null);
                            ThirdPerson.rightDistance = GUILayout.HorizontalSlider(ThirdPerson.rightDistance, -5f, 5f, Null);
                            GUILayout.Label(string.Format("Y: {0}", ThirdPerson.upDistance), Null);
                            ThirdPerson.upDistance = GUILayout.HorizontalSlider(ThirdPerson.upDistance, -5f, 5f, Null);
                            GUILayout.Label(string.Format("Z: {0}", ThirdPerson.camDistance), Null);
                            ThirdPerson.camDistance = GUILayout.HorizontalSlider(ThirdPerson.camDistance, -5f, 5f, Null);
                            GUILayout.Label(string.Format("Move Speed: {0}", ThirdPerson.moveSpeed), Null);
                            ThirdPerson.moveSpeed = GUILayout.HorizontalSlider(ThirdPerson.moveSpeed, 0, 15, Null);
                            GUILayout.Label(string.Format("Look Speed: {0}", ThirdPerson.rotateLookSpeed), Null);
                            ThirdPerson.rotateLookSpeed = GUILayout.HorizontalSlider(ThirdPerson.rotateLookSpeed, 0f, 15f, Null);
                            // Restores the values from the last search, not necessarily the
                            // controller's values at scene start.
                            if (GUILayout.Button("Reset", Null))
                            {
                                ThirdPerson.rightDistance = OriginalRightDistance;
                                ThirdPerson.upDistance = OriginalUpDistance;
                                ThirdPerson.camDistance = OriginalCamDistance;
                                ThirdPerson.moveSpeed = OriginalMoveSpeed;
                                ThirdPerson.rotateLookSpeed = OriginalLookSpeed;
                            }
                        }
                        break;
                     case RigScreenOptions.Options.CameraMode.SPECTATOR:
                        GUILayout.Box("Spectator", Null);
                        FollowEnabled = GUILayout.Toggle(FollowEnabled, "Follow Player", Null);
                        GUILayout.Label(string.Format("Follow Speed: {0}", FollowSpeed), Null);
                        FollowSpeed = GUILayout.HorizontalSlider(FollowSpeed, 0.1f, 10f, Null);
                        // Runs only while the window is open, because it sits inside the UIEnabled
                        // branch.
                        if (FollowEnabled) 
                        {
                            Quaternion LookToRotation = Quaternion.LookRotation(Player.GetPlayerHead().transform.position - screenOptions.cam.transform.position);
                            // The lerp fraction is deltaTime times FollowSpeed; at 60 frames per
                            // second and speed 1, each call turns about 1.7 percent of the
                            // remaining angle toward the head.
                            screenOptions.cam.transform.rotation = Quaternion.Lerp(screenOptions.cam.transform.rotation, LookToRotation, Time.deltaTime * FollowSpeed);
                        }
                        break;

                }

                GUILayout.EndArea();
            }
        }


        /// <summary>
        /// Fills ThirdPerson, screenOptions and dataManager, and then marks the search done. A
        /// field is only overwritten when a match exists.
        /// </summary>
        private void FindCamAndScreen() 
        {
            if (UnityEngine.Object.FindObjectOfType<ThirdPersonCameraController>() != null)
            {
                MelonLogger.Msg("Found Third Person Camera");
                ThirdPerson = UnityEngine.Object.FindObjectOfType<ThirdPersonCameraController>();
                // Captured here so the Reset button in the follow panel has values to return to.
                OriginalRightDistance = ThirdPerson.rightDistance;
                OriginalUpDistance = ThirdPerson.upDistance;
                OriginalCamDistance = ThirdPerson.camDistance;
                OriginalMoveSpeed = ThirdPerson.moveSpeed;
                OriginalLookSpeed = ThirdPerson.rotateLookSpeed;
            }
            else 
            {
                MelonLogger.Msg("Third Person Camera Not Found, Trying Again...");
                // Unlike FindObjectOfType, this includes inactive objects, so a disabled
                // controller is still found; the first match is taken.
                var allCameras = Resources.FindObjectsOfTypeAll<ThirdPersonCameraController>();
                if (allCameras != null && allCameras.Length > 0)
                {
                    MelonLogger.Msg("Found Third Person Camera");
                    ThirdPerson = allCameras[0];
                    OriginalRightDistance = ThirdPerson.rightDistance;
                    OriginalUpDistance = ThirdPerson.upDistance;
                    OriginalCamDistance = ThirdPerson.camDistance;
                    OriginalMoveSpeed = ThirdPerson.moveSpeed;
                    OriginalLookSpeed = ThirdPerson.rotateLookSpeed;
                }
            }



            if (UnityEngine.Object.FindObjectOfType<RigScreenOptions>() != null)
            {
                MelonLogger.Msg("Found Screen");
                screenOptions = UnityEngine.Object.FindObjectOfType<RigScreenOptions>();
            }
            else
            {
                MelonLogger.Error("Screen Not Found");
            }



            if (UnityEngine.Object.FindObjectOfType<Data_Manager>() != null)
            {
                MelonLogger.Msg("Found DataManager");
                dataManager = UnityEngine.Object.FindObjectOfType<Data_Manager>();
            }
            else
            {
                MelonLogger.Error("DataManager Not Found");
            }

            // Only logs; the flag below is set even when something is missing.
            if (ThirdPerson != null && screenOptions != null && dataManager != null)
            {
                MelonLogger.Msg("Got everything we needed :ok_hand:");
            }

            // Stops OnUpdate from repeating the search every frame; later searches happen only on
            // scene load.
            FoundCamAndScreen = true;

        }


    }
}
