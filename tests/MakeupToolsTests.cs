/*
 * Drives the makeup drag components through simulated touches under an orthographic UI camera, and
 * checks where each piece sits, which colliders and markers are on, and the order of the events
 * raised. Each test builds its own objects and steps the engine loop so the components start. It
 * then sends UICamera presses and drags in the order a finger makes them: press down, drag,
 * release.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MakeupToolsTests : World
{
    /// <summary>An orthographic UI camera at the origin drawing one world unit per screen pixel.</summary>
    private static GameObject UiCamera()
    {
        GameObject tCamera = new GameObject("UI Camera");
        Camera tView = tCamera.AddComponent<Camera>();
        tView.orthographic = true;
        // Half the screen height as orthographic size also centres the screen on the camera's
        // origin, which the screen-to-world numbers below rely on.
        tView.orthographicSize = Screen.height / 2f;
        tCamera.AddComponent<UICamera>();
        return tCamera;
    }

    private static GameObject Child(GameObject pParent, string pName, Vector3 pLocalPosition)
    {
        GameObject tChild = new GameObject(pName);
        // The camera sits at the origin unrotated, so a child's local position is also its world
        // position.
        tChild.transform.parent = pParent.transform;
        tChild.transform.localPosition = pLocalPosition;
        return tChild;
    }

    [Fact]
    public void MakeupIconLiftsTiltedAboveTheFingerFollowsItAndSettlesBackSelected()
    {
        GameObject tCamera = UiCamera();
        GameObject tIcon = Child(tCamera, "icon_lip", new Vector3(100f, 50f, 10f));
        UIAtlas tIconAtlas = new GameObject("icons").AddComponent<UIAtlas>();
        UIAtlas tToolAtlas = new GameObject("tools").AddComponent<UIAtlas>();
        UISprite tSprite = tIcon.AddComponent<UISprite>();
        tSprite.atlas = tIconAtlas;
        BoxCollider tCollider = tIcon.AddComponent<BoxCollider>();
        GameMakeupDragButton tButton = tIcon.AddComponent<GameMakeupDragButton>();
        // selectTarget is the selection marker; after three start-up frames it must still be
        // hidden, before any icon has been dropped.
        tButton.selectTarget = Child(tIcon, "select", Vector3.zero).AddComponent<UISprite>();
        tButton.pressedAtlas = tToolAtlas;
        tButton.AllowDrag = true;
        List<string> tEvents = new List<string>();
        tButton.onPress += (go, down) => tEvents.Add("press " + down);
        tButton.onDragStart += go => tEvents.Add("start");
        tButton.onDragUpdate += go => tEvents.Add("move");
        tButton.onDragEnd += go => tEvents.Add("end");
        // Three frames let the components run their start-up before any press is sent.
        EngineLoop.Step(3);
        Assert.False(tButton.selectTarget.gameObject.activeSelf);

        UICamera.Press(tIcon, true);
        // A press alone, with no drag yet, already swaps the sprite to the pressed atlas and tilts
        // the icon 45 degrees about z.
        Assert.Same(tToolAtlas, tSprite.atlas);
        Assert.Equal(45f, tIcon.transform.localEulerAngles.z, 3);
        // Lifted 50 units along its tilted up axis from the finger at (100, 50).
        Assert.Equal(100f - 50f * Mathf.Sin(45f * Mathf.Deg2Rad), tIcon.transform.position.x, 2);
        // Sin and cos of 45 degrees are both about 0.707, so the icon ends near (64.64, 85.36):
        // the tilted up axis points left and up.
        Assert.Equal(50f + 50f * Mathf.Cos(45f * Mathf.Deg2Rad), tIcon.transform.position.y, 2);

        // The delta (60, -20) moves the finger to (160, 30) with the same lift, giving about
        // (124.64, 65.36); the icon's collider is off while it is carried.
        UICamera.Drag(tIcon, new Vector2(60f, -20f));
        Assert.False(tCollider.enabled);
        Assert.Equal(160f - 50f * Mathf.Sin(45f * Mathf.Deg2Rad), tIcon.transform.position.x, 2);
        Assert.Equal(30f + 50f * Mathf.Cos(45f * Mathf.Deg2Rad), tIcon.transform.position.y, 2);

        UICamera.Press(tIcon, false);
        // Release raises end before the press-up event, so listeners see the drag close first.
        Assert.Equal(new List<string> { "press True", "start", "move", "end", "press False" }, tEvents);
        Assert.True(tCollider.enabled);
        Assert.Same(tIconAtlas, tSprite.atlas);
        // Release puts back the exact local position and zero tilt, so the drop point is not kept.
        Assert.Equal(new Vector3(100f, 50f, 10f), tIcon.transform.localPosition);
        Assert.Equal(0f, tIcon.transform.localEulerAngles.z, 3);
        // The marker is checked after one more frame has run, not in the release call itself.
        EngineLoop.Step(1);
        Assert.True(tButton.selectTarget.gameObject.activeSelf);

        // Picked up again, the marker hides and comes back once the icon is dropped.
        UICamera.Press(tIcon, true);
        // Picking the icon up hides the marker within the press call itself.
        Assert.False(tButton.selectTarget.gameObject.activeSelf);
        UICamera.Drag(tIcon, new Vector2(30f, 0f));
        UICamera.Press(tIcon, false);
        EngineLoop.Step(1);
        Assert.True(tButton.selectTarget.gameObject.activeSelf);

        // While dragging is not allowed only the drag start is told; the icon stays put.
        tEvents.Clear();
        // With AllowDrag off, the drag raises onDragStart only, and the release that follows
        // raises no press, move or end event; the collider stays on and the icon stays put.
        tButton.AllowDrag = false;
        UICamera.Drag(tIcon, new Vector2(60f, 0f));
        UICamera.Press(tIcon, false);
        Assert.Equal(new List<string> { "start" }, tEvents);
        Assert.True(tCollider.enabled);
        Assert.Equal(new Vector3(100f, 50f, 10f), tIcon.transform.localPosition);
        // No component may have thrown anywhere in the sequence.
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void MakeupToolSitsAtTheFingerByItsRecordWhileDraggedAndSnapsBackOnRelease()
    {
        GameObject tCamera = UiCamera();
        GameObject tTool = Child(tCamera, "tool", new Vector3(-200f, 100f, 10f));
        tTool.AddComponent<UISprite>();
        BoxCollider tCollider = tTool.AddComponent<BoxCollider>();
        // The shield is a separate collider at the camera's origin, disabled until a drag is under
        // way.
        BoxCollider tShield = Child(tCamera, "shield", Vector3.zero).AddComponent<BoxCollider>();
        tShield.enabled = false;
        GameUIButtonRecordScript tRecord = new GameObject("record").AddComponent<GameUIButtonRecordScript>();
        // The record's angle and offset decide where the held tool sits relative to the finger.
        tRecord.targetLocalEulr = new Vector3(0f, 0f, 90f);
        tRecord.targetOffSetPos = new Vector3(10f, 0f, 0f);
        GameMakeupToolController tController = tTool.AddComponent<GameMakeupToolController>();
        tController.targetShieldTrans = tShield.transform;
        tController.TargetButtonRecord = tRecord;
        List<string> tEvents = new List<string>();
        tController.onPress += (c, down) => tEvents.Add("press " + down);
        tController.onDragStart += c => tEvents.Add("start");
        tController.onDragUpdate += c => tEvents.Add("move");
        tController.onDragEnd += c => tEvents.Add("end");
        EngineLoop.Step(1);
        // After one frame the controller has set the shield's size; the test pins that value.
        Assert.Equal(new Vector3(180f, 250f, 0f), tShield.size);

        // The offset (10, 0) turned by the record's 90 degrees lies 10 units above the finger.
        UICamera.Press(tTool, true);
        Assert.Equal(-200f, tTool.transform.position.x, 2);
        Assert.Equal(110f, tTool.transform.position.y, 2);

        // The finger moves by (40, -30) to (-160, 70) and the tool follows at (-160, 80), still 10
        // above; the shield turns on and the tool's collider off.
        UICamera.Drag(tTool, new Vector2(40f, -30f));
        Assert.True(tShield.enabled);
        Assert.False(tCollider.enabled);
        Assert.Equal(-160f, tTool.transform.position.x, 2);
        Assert.Equal(80f, tTool.transform.position.y, 2);

        UICamera.Press(tTool, false);
        Assert.Equal(new List<string> { "press True", "start", "move", "end", "press False" }, tEvents);
        Assert.False(tShield.enabled);
        Assert.True(tCollider.enabled);
        // On release the tool rests at local (-480, 130, 0) with no rotation, not at the (-200,
        // 100, 10) it was placed at.
        Assert.Equal(new Vector3(-480f, 130f, 0f), tTool.transform.localPosition);
        Assert.Equal(Vector3.zero, tTool.transform.localEulerAngles);
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void MakeupPropWhoseDragIsBrokenSnapsBackToItsRestAndFollowsTheFingerNoMore()
    {
        GameObject tCamera = UiCamera();
        GameObject tButton = Child(tCamera, "lipstick button", new Vector3(-300f, -200f, 10f));
        GameUIMakeUpDragButton tDrag = tButton.AddComponent<GameUIMakeUpDragButton>();
        // The prop starts at local (20, 30, 0) under the button, the rest position it must return
        // to.
        tDrag.propIcon = Child(tButton, "prop", new Vector3(20f, 30f, 0f)).AddComponent<UISprite>();
        EngineLoop.Step(1);

        // The drag handlers are called directly, with UICamera.currentTouch supplying the finger's
        // screen position.
        tDrag.OnDragItemStart(tButton);
        UICamera.currentTouch.pos = new Vector2(600f, 400f);
        tDrag.OnDragItemUpdate(tButton, Vector2.zero);
        // With the screen centred on the camera and 1024 pixels wide, screen x 600 lies at world x
        // 600 - 512 = 88, so the prop sits at the finger.
        Assert.Equal(88f, tDrag.propIcon.transform.position.x, 2);

        // Setting DragIsBreaked ends the drag at once: IsDragingItem turns false and the prop is
        // back at rest within the setter call.
        tDrag.DragIsBreaked = true;
        Assert.False(tDrag.IsDragingItem);
        Assert.Equal(new Vector3(20f, 30f, 0f), tDrag.propIcon.transform.localPosition);
        UICamera.currentTouch.pos = new Vector2(500f, 300f);
        // Later updates, even with a new touch position, no longer move the prop.
        tDrag.OnDragItemUpdate(tButton, Vector2.zero);
        Assert.Equal(new Vector3(20f, 30f, 0f), tDrag.propIcon.transform.localPosition);
    }

    [Fact]
    public void CleanerShowsItsMarkOnlyOnReleaseAndPassesEveryPressOn()
    {
        GameObject tCleaner = new GameObject("cleaner");
        GameMakeupCleanerController tController = tCleaner.AddComponent<GameMakeupCleanerController>();
        tController.selectSprite = new GameObject("mark");
        tController.selectSprite.SetActive(false);
        List<bool> tPresses = new List<bool>();
        tController.OnPress += (go, down) => tPresses.Add(down);
        EngineLoop.Step(1);

        // A press down reaches OnPress but leaves the mark hidden; only the release shows it.
        UICamera.Press(tCleaner, true);
        Assert.False(tController.selectSprite.activeSelf);
        UICamera.Press(tCleaner, false);
        Assert.True(tController.selectSprite.activeSelf);
        Assert.Equal(new List<bool> { true, false }, tPresses);

        // ResetSelectStatus hides the mark again without any press.
        tController.ResetSelectStatus();
        Assert.False(tController.selectSprite.activeSelf);
    }
}
