using System.Reflection;
using TallenorCommon.SceneManagement;
using UnityEngine;

/// <summary>
/// Puts in the Wedding scene: its manager with the ring panel and buttons, the ring icon prefab, the level
/// "Wedding" with the tagged camera rig, curtain and rings, and the grooms the ceremony loads. Also the grooms
/// and the scene switch the Dance scene shares.
/// </summary>
public static class WeddingScene
{
    /// <summary>Seconds each ceremony clip lasts.</summary>
    public const float ClipLength = 1f;

    public static void Put()
    {
        Scenes.PutGrooms();
        Resources.PutPrefab("scene_manager_wedding", pRoot => {
            GameWeddingSceneManager tManager = pRoot.AddComponent<GameWeddingSceneManager>();
            tManager.BrideRingPerfeb = Scenes.Prefab("Ring Icon", pIcon => {
                pIcon.AddComponent<UISprite>().SetDimensions(100, 100);
                pIcon.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
                foreach (string tPart in new string[] { "Sprite - select", "Sprite - lock", "Sprite - getfree" }) {
                    StartScene.Child(pIcon, tPart).AddComponent<UISprite>();
                }
                pIcon.AddComponent<GameUIDressIconSpriteButton>();
            });
            GameObject tUi = new GameObject("UI Root (2D) - Wedding");
            tUi.layer = StartScene.UILayer;
            StartScene.Button<GameUISpriteIDButton>(tUi, "Next", new Vector3(440f, -330f, 0f)).buttonId = GameButtonId.Common_Next;
            StartScene.Button<GameUISpriteIDButton>(tUi, "Skip", new Vector3(440f, 330f, 0f)).buttonId = GameButtonId.Map_Dance;
            StartScene.Button<GameUISpriteIDButton>(tUi, "Map", new Vector3(-440f, 330f, 0f)).buttonId = GameButtonId.Common_Map;
            GameObject tRings = StartScene.Child(tUi, "Ring Panel");
            tRings.tag = "UIPanel_DressIcon";
            tRings.AddComponent<UIPanel>();
            TweenPosition tTween = tRings.AddComponent<TweenPosition>();
            tTween.from = new Vector3(0f, -500f, 0f);
            tTween.to = new Vector3(0f, -300f, 0f);
            StartScene.Child(tRings, "Grid").AddComponent<UIGrid>();
            tManager.sceneUIObjectPrefab = tUi;
        });
        EngineLoop.PutLevel("Wedding", () => {
            new GameObject("WeddingSceneRoot");
            Scenes.Clips(Tagged("Camera Rig", "weddingCameraAnim"), ClipLength, "camera_part1", "camera_part2", "camera_part3", "camera_part4", "camera_part5", "camera_part6");
            Tagged("Camera", "weddingCamera").transform.position = new Vector3(0f, 1.5f, -3f);
            Tagged("Camera Target", "weddingCameraTarget").transform.position = new Vector3(0f, 1f, 0f);
            Scenes.Clips(Tagged("Curtain", "weddingCurtain"), 2f, "curtain");
            Scenes.Clips(Tagged("Groom Ring", "weddingGroomRing"), 2f, "groom_ring");
            GameObject tBrideRing = Tagged("Bride Ring", "weddingBrideRing");
            Scenes.Clips(tBrideRing, 2f, "bride_ring");
            StartScene.Child(tBrideRing, "ring").AddComponent<SkinnedMeshRenderer>();
            StartScene.Child(tBrideRing, "Bone_Ring");
            GameObject tRingEffect = new GameObject("RingEffect");
            tRingEffect.SetActive(false);
            tRingEffect.AddComponent<ParticleSystem>().playOnAwake = false;
            tRingEffect.SetActive(true);
            GameObject tPreRing = new GameObject("Pre_Ring_obj");
            SkinnedMeshRenderer tPreRingRenderer = tPreRing.AddComponent<SkinnedMeshRenderer>();
            tPreRingRenderer.sharedMesh = Resources.Load<Mesh>("pre_ring");
            tPreRingRenderer.bones = new Transform[] { StartScene.Child(tPreRing, "Bone_Ring").transform };
        });
    }


    /// <summary>The game's own scene switch, as a game button makes it: the next scene is named and the current one
    /// ends its play.</summary>
    public static void SwitchTo(GameSceneId pSceneId)
    {
        GameMainController tController = GameMainController.SharedController;
        tController.WillSwitchNextScene(pSceneId);
        typeof(TallenorSceneManagerBase).GetMethod("PlayEnd", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(tController.GetComponentInChildren<GameSceneManagerBase>(), null);
    }

    /// <summary>A tagged object of the level (no parent) or under the parent.</summary>
    public static GameObject Tagged(string pName, string pTag, GameObject pParent = null)
    {
        GameObject tObject = pParent == null ? new GameObject(pName) : StartScene.Child(pParent, pName);
        tObject.tag = pTag;
        return tObject;
    }
}
