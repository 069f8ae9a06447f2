using TallenorCommon.GlobalCommon;
using UnityEngine;

/// <summary>
/// Puts in, as the editor's asset database would, the scene prefabs the jobs load: each scene manager with the
/// objects its code looks up. Art is left blank.
/// </summary>
public static class Scenes
{
    /// <summary>The map: its buildings (each with its "Sprite"), the phone badges, the map itself that pans, and the
    /// popups it loads (the first-launch tutorial, the invitation, the rating).</summary>
    public static void PutMap()
    {
        Resources.PutPrefab("scene_manager_map", pRoot => {
            pRoot.AddComponent<GameMapSceneManager>().firstGameTutorialPrefab = Prefab("Map Tutorial", pTutorial => {
                StartScene.Button<GameUISpriteIDButton>(pTutorial, "Select Role", Vector3.zero).buttonId = GameButtonId.Map_Tutorial_SelectRole;
                StartScene.Button<GameUISpriteIDButton>(pTutorial, "Phone News", Vector3.zero).buttonId = GameButtonId.Map_Tutorial_PhoneNews;
            });
            GameInvitationController tInvitations = pRoot.AddComponent<GameInvitationController>();
            tInvitations.remainTimePrefab = Prefab("Remain Time", pTime => pTime.AddComponent<UILabel>());
            tInvitations.dailyPresentObjectPrefab = MapScene.DailyPresent();

            GameObject tUi = new GameObject("UI Root (2D) - Map");
            tUi.layer = StartScene.UILayer;
            StartScene.Child(tUi, "BackGround").AddComponent<UITexture>();
            GameObject tMap = StartScene.Child(tUi, "Map");
            tMap.AddComponent<TallenorUITransitionPlayer>();
            tMap.AddComponent<UITexture>().SetDimensions(1366, 768);
            Building(tMap, GameButtonId.Map_PlayerChoose, new Vector3(-400f, 200f, 0f));
            Building(tMap, GameButtonId.Map_SPA, new Vector3(-200f, 200f, 0f));
            Building(tMap, GameButtonId.Map_Makeup, new Vector3(0f, 200f, 0f));
            Building(tMap, GameButtonId.Map_Dressup, new Vector3(200f, 200f, 0f));
            StartScene.Child(Building(tMap, GameButtonId.Map_Dance, new Vector3(400f, 200f, 0f)), "CardPosition");
            Building(tMap, GameButtonId.Map_Role, new Vector3(-400f, -200f, 0f));
            Building(tMap, GameButtonId.Map_Photo, new Vector3(-200f, -200f, 0f));
            Building(tMap, GameButtonId.Map_Store, new Vector3(0f, -200f, 0f));
            Building(tMap, GameButtonId.Map_PhoneNews, new Vector3(200f, -200f, 0f));
            StartScene.Button<GameUISpriteIDButton>(tUi, "For Parents", new Vector3(-440f, 330f, 0f)).buttonId = GameButtonId.Main_ForParents;
            GameObject tHasNews = StartScene.Child(tUi, "Phone - News");
            tHasNews.tag = "Map_Phone_HasNews";
            AudioSource tNewsSound = tHasNews.AddComponent<AudioSource>();
            tNewsSound.playOnAwake = false;
            tNewsSound.clip = Resources.Load<AudioClip>("phone_news");
            StartScene.Child(tUi, "Phone - No News").tag = "Map_Phone_NoNews";
            pRoot.GetComponent<GameMapSceneManager>().sceneUIObjectPrefab = tUi;
        });
        MapScene.PutRetaus();
    }

    private static GameObject Building(GameObject pMap, GameButtonId pButtonId, Vector3 pPosition)
    {
        GameUISpriteIDButton tButton = StartScene.Button<GameUISpriteIDButton>(pMap, pButtonId.ToString(), pPosition);
        tButton.buttonId = pButtonId;
        StartScene.Child(tButton.gameObject, "Sprite").AddComponent<UISprite>();
        return tButton.gameObject;
    }

    /// <summary>The four grooms, with the skin parts the scenes tint and the clips the groom choice, the photo, the
    /// wedding and the dance play.</summary>
    public static void PutGrooms()
    {
        foreach (string tName in GameData.SharedData.GroomPerfabNames) {
            Resources.PutPrefab(tName, pGroom => {
                Clips(pGroom, WeddingScene.ClipLength, "breath_01", "photo_001", "photo_02_001", "photo_003", "photo_004", "photo_005", "shengli", "dance_01", "dance_02", "inviting_init", "inviting1", "inviting2");
                StartScene.Child(pGroom, "head").AddComponent<SkinnedMeshRenderer>();
                StartScene.Child(pGroom, "body").AddComponent<SkinnedMeshRenderer>();
            });
        }
    }

    /// <summary>An Animation holding clips of the given length under their names, the first as its default clip.</summary>
    public static Animation Clips(GameObject pObject, float pLength, params string[] pNames)
    {
        Animation tAnimation = pObject.GetComponent<Animation>() ?? pObject.AddComponent<Animation>();
        tAnimation.playAutomatically = false;
        foreach (string tName in pNames) {
            AnimationClip tClip = new AnimationClip();
            tClip.name = tName;
            tClip.length = pLength;
            tAnimation.AddClip(tClip, tName);
            if (tAnimation.clip == null) {
                tAnimation.clip = tClip;
            }
        }
        return tAnimation;
    }

    /// <summary>A prefab that is not a scene's own (a popup, a label), built by the action.</summary>
    public static GameObject Prefab(string pName, System.Action<GameObject> pBuild)
    {
        return Resources.PutPrefab("Prefabs/" + pName, pBuild);
    }

    /// <summary>The scene's button with that id, found in the live scene UI.</summary>
    public static GameObject Button(GameButtonId pButtonId)
    {
        foreach (GameUISpriteIDButton tButton in Object.FindObjectsOfType<GameUISpriteIDButton>()) {
            if (tButton.buttonId == pButtonId) {
                return tButton.gameObject;
            }
        }
        foreach (GameUISwitchSpriteIDButton tButton in Object.FindObjectsOfType<GameUISwitchSpriteIDButton>()) {
            if (tButton.buttonId == pButtonId) {
                return tButton.gameObject;
            }
        }
        return null;
    }
}
