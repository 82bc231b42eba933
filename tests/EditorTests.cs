/*
 * Exercises the stage editor end to end: building parts from the menus, test play, clearing and
 * publishing, saving to the stage list, favourites, and loading records through
 * StageEdditorManager.SetObjs. The constructor restarts on Title with 1-1 cleared, and ToEditor
 * cuts from there through Home and UserStage into a card, so every test reaches Editor by the same
 * path. Parts are numeric records, and Records reads them back sorted so two snapshots can be
 * compared field by field. Stored reads the first stored object of a class from ncmb.json in the
 * test's data folder.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EditorTests : GameTest
{
    static StageEdditorManager Sem { get { return StageEdditorManager.Instance; } }

    // Every test starts on Title with 1-1 cleared, so the first cut leads Home.
    public EditorTests() { Restart(("status1_1", 2)); }

    // From the start: Home, UserStage, then a card (the first is a new stage while the list is empty).
    void ToEditor(string card = "Card1")
    {
        // The full path is needed only from Title. After saving or publishing, a test is already
        // on UserStage, so the card click alone reaches Editor.
        if (Game.Scene == "Title") Run(CutStartPart, "wait 4", "click UserStage", "wait 3");
        Run("click " + card, "wait 2");
        Assert.Equal("Editor", Game.Scene);
    }

    // A part from the menu, dragged from the centre to (x, y).
    void Add(int category, int part, float x, float y) { Run("click Category" + category, "click Part" + part, "press 0 0", "move " + x + " " + y, "release"); }

    // Ball_A above Ball_B, a rod aside: played, it clears.
    void DropStage() { Add(0, -1, 0, 10); Add(2, 10, 10, 0); Add(0, -2, 0, -10); }

    // Builds, clears and publishes a stage, back on UserStage.
    void Publish()
    {
        ToEditor();
        DropStage();
        Run("type TitleField Drop", "click Start", "wait 3", "click Release", "wait 3");
        Assert.Equal("UserStage", Game.Scene);
    }

    /// <summary>
    /// The file is parsed again on each call, so a read after a later action sees what was written
    /// by then. [0] takes the first object stored under the class name.
    /// </summary>
    JsonElement Stored(string cls = "StageData") { return JsonDocument.Parse(File.ReadAllText(Path.Combine(Data, "ncmb.json"))).RootElement.GetProperty(cls)[0]; }

    /// <summary>
    /// Sorting by the fifth field makes the list independent of creation order, so snapshots taken
    /// before and after a test play line up.
    /// </summary>
    static List<double[]> Records() { return Sem.GetCurrentObjInfoByDoubleArrayList().OrderBy(r => r[4]).ToList(); }
    static void Same(IList<double[]> a, IList<double[]> b)
    {
        Assert.Equal(a.Count, b.Count);
        // Each field must match within 1e-3, so float round-off in positions, angles and scales
        // does not fail the match.
        for (int i = 0; i < a.Count; i++) Assert.Equal(a[i], b[i], (x, y) => System.Math.Abs(x - y) < 1e-3);
    }
    static void Near(float x, float y, GameObject go) { Assert.True(Vector2.Distance(new Vector2(x, y), go.transform.position) < 1e-3, go.transform.position.ToString()); }
    static int Count(string group) { return Obj(group).transform.childCount; }
    static Color Col(GameObject go) { return go.GetComponent<SpriteRenderer>().color; }
    /// <summary>
    /// Builds one record as an ArrayList of doubles, the form in which these tests pass records to
    /// SetObjs.
    /// </summary>
    static ArrayList R(params double[] f) { return new ArrayList(f); }

    [Fact]
    public void BuildingAddsSelectsMovesTurnsScalesWeighsLayersNamesAndDeletesParts()
    {
        ToEditor();
        Run("click Category1");
        Assert.True(Obj("Parts1").activeSelf && !Obj("Parts0").activeSelf);
        // The slider is set to 3.7 while the rod is selected, and its weight reads back as 3
        // rather than 4.
        Run("click Part0", "click Category2", "click Part10", "slide WeightSlider 3.7");
        GameObject axis = Obj("Axis(Clone)"), rod = Obj("Rod(Clone)");
        // A part added by clicks alone, with no drag, appears at the origin.
        Assert.Equal(Vector3.zero, rod.transform.position);
        Assert.True(rod.GetComponent<SpriteRenderer>().sortingOrder > axis.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.Equal(3, rod.GetComponent<ObjInfo>().Weight);
        // A tap at (15, 20), away from every part, sets UnderMenu to about -300. A selection and
        // drag later moves it to -360.
        Run("tap 15 20", "wait 1");
        Assert.Equal(-300, Obj("UnderMenu").transform.localPosition.y, 1);
        // Just below the rod only the axis is under the finger, so the tap picks the axis.
        Run("tap 0 -0.6");
        Assert.Equal(1f, Get<Slider>("WeightSlider").value);
        // The rod is drawn over the axis, so the press picks it; the menus close.
        Run("press 0 0", "move 5 10", "release", "wait 1");
        Near(5, 10, rod);
        Assert.Equal(-360, Obj("UnderMenu").transform.localPosition.y, 1);
        Assert.Equal(3f, Get<Slider>("WeightSlider").value);
        // A pinch stops within its last step below the minimum (0.5 for a rod), and a second one shrinks it no more.
        Run("turn 5 10 30", "pinch 5 10 0.1");
        float y = rod.transform.localScale.y;
        Run("pinch 5 10 0.5", "click LayerButton");
        Assert.Equal(30, rod.transform.eulerAngles.z, 1);
        Assert.Equal(y, rod.transform.localScale.y);
        Assert.InRange(y, 0.45f, 0.5f);
        Assert.Equal(2, rod.GetComponent<ObjInfo>().LayerIndex);
        Assert.NotEqual(Color.white, Col(rod));
        Assert.NotEqual(Color.white, Get<Image>("LayerButton").color);
        // The axis: its own weight shows, its layer is fixed, it shrinks to about 0.8.
        Run("tap 0 0", "click LayerButton", "pinch 0 0 0.1");
        Assert.Equal(1f, Get<Slider>("WeightSlider").value);
        Assert.Equal(1, axis.GetComponent<ObjInfo>().LayerIndex);
        Assert.Equal(Color.white, Get<Image>("LayerButton").color);
        Assert.InRange(axis.transform.localScale.y, 0.72f, 0.8f);
        Run("type TitleField Tower");
        Assert.Equal("Tower", Usm.CurrentStageTitle);
        // An empty title brings back the placeholder. Two plus clicks and one minus leave 11
        // remaining cuts, one above the starting 10.
        Run("type TitleField", "click RemainPlus", "click RemainPlus", "click RemainMinus");
        Assert.Equal("No Title", Get<Text>("TitlePlaceholder").text);
        Assert.Equal(11, SpriteSlicer2DDemoManager.Instance.possibleCount);
        // Dropped below y = -28, the rod goes; a cube released with its edge over the trash goes too.
        Run("press 5 10", "move 5 -29", "release", "click Category3", "click Part30", "press 0 0", "move 0 -27");
        // The mouse is let go at the screen point of (0, -27), above the -28 line, and one engine
        // frame and one game frame are run by hand. The cube's removal therefore comes from its
        // edge over the trash, not from its centre.
        Engine.SetMouse(false, Camera.main.WorldToScreenPoint(new Vector3(0, -27, 0)));
        Engine.Frame(1 / 30f);
        Game.Frame();
        // A destroyed Unity object converts to false, so both the rod and the cube must be gone
        // while the axis remains.
        Assert.False(rod || Obj("Cube(Clone)"));
        Assert.True(axis);
    }

    [Fact]
    public void TestPlayMakesPartsLiveCutsWithinRangeAndStopOrRetryPutsThemBack()
    {
        ToEditor();
        // Two axes with a rod across them at y = 8, then two axes with the uncuttable rod (shape
        // 20) at y = -5. The slider that follows weighs that last rod.
        Add(1, 0, -5, 8); Add(1, 0, 5, 8); Add(2, 10, 0, 8); Add(1, 0, 8, -5); Add(1, 0, 16, -5); Add(2, 20, 12, -5);
        Run("slide WeightSlider 4");
        // Nine minus clicks take the remaining cuts from 10 to 1, so this play allows exactly one
        // cut.
        for (int i = 0; i < 9; i++) Run("click RemainMinus");
        List<double[]> before = Records();
        Run("click Start", "wait 0.5");
        GameObject rod = Obj("Rod(Clone)"), cant = Obj("Rod_Cant(Clone)"), axis = Obj("Axis(Clone)");
        // In play the axis has one collider. After Stop it has two again, as checked below.
        Assert.Single(axis.GetComponents<Collider2D>());
        Assert.False(axis.GetComponent<Rigidbody2D>().isKinematic || rod.GetComponent<Rigidbody2D>().isKinematic);
        Assert.Equal(2, rod.GetComponents<HingeJoint2D>().Count(j => j.connectedBody && j.connectedBody.transform.parent.name == "Axes"));
        // The weight 4 set in the editor becomes the Rigidbody2D mass.
        Assert.Equal(4f, cant.GetComponent<Rigidbody2D>().mass);
        Assert.True(cant.GetComponent<RodScript>().CantCut);
        // This swipe, left of every part, plays the mistake sound and tints CantCutLeft.
        Run("swipe -21 12 -21 4");
        Assert.True(SEManager.Instance.Mistake.isPlaying);
        Assert.NotEqual(Color.white, Get<Image>("CantCutLeft").color);
        // A swipe from the band along y = 12, above the rod, cuts nothing.
        Run("swipe -21 12 0 12");
        Assert.True(rod);
        // The uncuttable rod stays whole; the rod takes the one cut; then nothing more is cut.
        Run("swipe 12 -3 12 -7", "swipe 0 12 0 4", "swipe -3 12 -3 4");
        Assert.True(cant && !rod && Obj("Rod(Clone)1") && Obj("Rod(Clone)2"));
        Assert.Equal(0, SpriteSlicer2DDemoManager.Instance.possibleCount);
        // The seven objects are the four axes, the uncuttable rod and the two halves.
        Assert.Equal(7, Count("PhysicsObjects") + Count("Axes"));
        Run("click Stop", "wait 0.5");
        // Stop brings every record back, including the rod that had been cut in two.
        Same(before, Records());
        Assert.Equal(2, Obj("Axis(Clone)").GetComponents<Collider2D>().Length);
        Assert.True(Obj("Rod(Clone)").GetComponent<Rigidbody2D>().isKinematic);
        // Reset during play also restores the records, shows ActivatePanel and gives back the one
        // allowed cut. Stop then hides the panel.
        Run("click Start", "swipe 0 12 0 4", "wait 0.5", "click Reset", "wait 0.5");
        Same(before, Records());
        Assert.True(Obj("ActivatePanel").activeSelf);
        Assert.Equal(1, SpriteSlicer2DDemoManager.Instance.possibleCount);
        Run("click Stop");
        Assert.False(Obj("ActivatePanel").activeSelf);
    }

    [Fact]
    public void InTestPlayABalloonRisesAndAnAxisLoadedWithASpeedTurns()
    {
        ToEditor();
        // Shape 40 is a balloon at (10, 0). Shape 1 is a turning axis at (-10, 0) with 90 in its
        // sixth field. In the editor neither moves.
        Sem.SetObjs(new ArrayList { R(40, 10, 0, 0, 0, 0, 1, 1), R(1, -10, 0, 0, 1, 90, 1, 1) });
        GameObject balloon = Obj("Balloon(Clone)"), axis = Obj("Axis_Turn(Clone)");
        Run("wait 1");
        Near(10, 0, balloon);
        Assert.Equal(0, axis.transform.eulerAngles.z, 1);
        Run("click Start", "wait 1");
        Assert.True(balloon.transform.position.y > 1, balloon.transform.position.ToString());
        Assert.InRange(axis.transform.eulerAngles.z, 45, 135);
    }

    [Fact]
    public void ClearingInTheEditorReturnsToTheStagePublishesItAndCountsClearsOfPublishedOnes()
    {
        ToEditor();
        DropStage();
        List<double[]> before = Records();
        // DropStage's balls meet within three seconds, which opens Cleared_Editor.
        Run("click Start", "wait 3");
        Assert.Equal("Cleared_Editor", Game.Scene);
        Run("click Back", "wait 2");
        Assert.Equal("Editor", Game.Scene);
        Same(before, Records());
        // The back key during play returns to the editor with unchanged records and the Start
        // button shown.
        Run("click Start", "wait 3", "key Escape", "wait 2");
        Same(before, Records());
        Assert.True(Obj("Start").activeInHierarchy);
        // Release is offered after a clear. Publishing stores IsReleased and shows Card1's
        // published mark.
        Run("click Start", "wait 3", "click Release", "wait 3");
        Assert.True(Stored().GetProperty("IsReleased").GetBoolean());
        Assert.True(Obj("Card1/publishedObj").activeSelf);
        // Clearing the published stage from its card adds one to Count_Completed and offers no
        // second Release.
        Run("click Card1", "wait 2", "click ActivatePanel", "wait 3");
        Assert.Equal("Cleared_Editor", Game.Scene);
        Assert.False(Obj("Release").activeSelf);
        Assert.Equal(1, Stored().GetProperty("Count_Completed").GetInt32());
    }

    [Fact]
    public void SavingStoresTheStageInTheListAndItOpensAgainAsSaved()
    {
        ToEditor();
        Add(2, 10, 3, 4);
        // Quitting with an unsaved part asks about saving, and NoSave leaves Card1 as an empty
        // slot.
        Run("click Quit");
        Assert.True(Obj("SaveCheck").activeSelf);
        Run("click NoSave", "wait 3");
        Assert.Equal("UserStage", Game.Scene);
        Assert.True(Obj("Card1/noData/plusImage").activeSelf);
        ToEditor();
        Add(2, 10, 3, 4);
        // The back key in a test play stops it, so the rod is saved where it was placed.
        Run("type TitleField Bridge", "click RemainMinus", "click Start", "wait 1", "key Escape", "click SaveNew", "wait 3");
        Assert.Equal("Bridge", Obj("Card1/titleText").GetComponent<Text>().text);
        Assert.Equal(1, Obj("Card1/copyPanelTra").transform.childCount);
        // One minus click from the starting 10 gives the stored 9.
        Assert.Equal(9, Stored().GetProperty("PossibleCut").GetInt32());
        ToEditor();
        Near(3, 4, Obj("Rod(Clone)"));
        Assert.Equal("9", Get<Text>("remainText").text);
        Assert.Equal("Bridge", Get<Text>("TitlePlaceholder").text);
        // Overwriting renames Card1 and leaves Card2 empty, so no second stage was created.
        Run("type TitleField Arch", "click Quit", "click SaveOverwrite", "wait 3");
        Assert.Equal("Arch", Obj("Card1/titleText").GetComponent<Text>().text);
        Assert.True(Obj("Card2/noData/plusImage").activeSelf);
    }

    [Fact]
    public void PlayingAPublishedStageCountsAPlayAndSavesAFavouriteOnLeaving()
    {
        Publish();
        // The objectId comes from storage after publishing and must be shown in the stage's ID
        // text.
        string id = Stored().GetProperty("objectId").GetString();
        Run("click Card1", "wait 2");
        Assert.True(Obj("ActivatePanel").activeSelf && Obj("FavoUI").activeSelf && Obj("EditShare").activeSelf);
        Assert.Equal("ID : " + id, Get<Text>("IdText").text);
        Assert.Equal("BGM_Stage", MainSoundScript.Instance.AS.clip.name);
        // Opening the card counts one play in storage.
        Assert.Equal(1, Stored().GetProperty("Count_Played").GetInt32());
        // Three presses switch the favourite on, off and on again, so the mark ends up shown.
        Run("click FavoButton", "click FavoButton", "click FavoButton");
        Assert.True(Obj("favoMark").activeSelf);
        // The second press, while the first one's load runs, would ask to save what is now no stage.
        Run("click Quit", "click Quit");
        Assert.False(Obj("SaveCheck").activeSelf);
        Run("wait 3");
        Assert.Equal("UserStage", Game.Scene);
        // On leaving, the favourite is kept in the manager's list, in the stage's stored count and
        // in the stored user data.
        Assert.Contains(id, Usm.FavoIDList);
        Assert.Equal(1, Stored().GetProperty("Count_Fovorite").GetInt32());
        Assert.Equal(id, Stored("UserData").GetProperty("FavoIDList")[0].GetString());
        Run("click Card1", "wait 2");
        Assert.True(Obj("favoMark").activeSelf);
        // Removing the favourite and leaving empties the list and takes the count back to 0.
        Run("click FavoButton", "click Quit", "wait 3");
        Assert.Empty(Usm.FavoIDList);
        Assert.Equal(0, Stored().GetProperty("Count_Fovorite").GetInt32());
    }

    [Fact]
    public void RecordsLoadBackIntoTheSamePartsAndOneWithoutScaleKeepsThePrefabScale()
    {
        ToEditor();
        // Three records have ten fields, and the balloon record has eight.
        ArrayList records = new ArrayList { R(-1, 0, 10, 0, 0, 0, 1, 1, 2, 2), R(1, -5, 8, 45, 1, 120, 2, 1, 2, 2), R(11, 0, 8, 30, 2, 90, 5, 2, 10, 1.5), R(40, 4, -3, 0, 3, 0, 3, 1) };
        Sem.SetObjs(records);
        List<double[]> got = Records();
        // The expected list is the input itself, with 3 and 3 appended to the eight-field record,
        // so the missing last two fields must read back as 3 and 3.
        Same(records.Cast<ArrayList>().Select(r => r.Cast<double>().Concat(r.Count < 10 ? new double[] { 3, 3 } : new double[0]).ToArray()).ToList(), got);
    }

    [Theory]
    [InlineData(-1, "Ball_A(Clone)", "Balls")]
    [InlineData(-2, "Ball_B", "Balls")]
    [InlineData(1, "Axis_Turn(Clone)", "Axes")]
    [InlineData(11, "Rod_Turn(Clone)", "PhysicsObjects")]
    [InlineData(20, "Rod_Cant(Clone)", "PhysicsObjects")]
    [InlineData(30, "Cube(Clone)", "PhysicsObjects")]
    [InlineData(40, "Balloon(Clone)", "PhysicsObjects")]
    public void ShapeIndexPicksThePrefabAndGroup(int index, string name, string group)
    {
        ToEditor();
        // The index selects both the prefab and the parent group. Index -2 is expected as plain
        // Ball_B, without the (Clone) suffix the others carry.
        GameObject go = Sem.instantiateShapeOf(index);
        Assert.Equal(name, go.name);
        Assert.Equal(group, go.transform.parent.name);
    }

    [Theory]
    [InlineData(0, 1f, 0.81f, true)]
    [InlineData(1, 1f, 0.8f, false)]
    [InlineData(-1, 1f, 1.41f, true)]
    [InlineData(-2, 3f, 1.4f, false)]
    [InlineData(10, 0.51f, 0.51f, true)]
    [InlineData(20, 0.5f, 2f, false)]
    [InlineData(30, 2f, 0.5f, false)]
    public void ScaleCanShrinkOnlyAboveTheShapesMinimum(int shape, float x, float y, bool can)
    {
        ToEditor();
        GameObject go = Sem.instantiateShapeOf(shape);
        go.transform.localScale = new Vector3(x, y, 1);
        // canChangeScaleSmall is private, so it is reached through reflection. The rows show that
        // the limit depends on the shape: a rod at 0.51 can shrink, shape 20 at 0.5 cannot, shape
        // 0 at 0.81 can and shape 1 at 0.8 cannot.
        Assert.Equal(can, (bool)typeof(StageEdditorManager).GetMethod("canChangeScaleSmall", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Sem, new object[] { go }));
    }

    [Theory]
    [InlineData(10, 1, 1, 9, true)]
    [InlineData(10, 2, 2, 10, false)]
    [InlineData(-1, 2, 1, 0, true)]
    public void LoadedLayerSetsPhysicsLayerAndShadeExceptForBalls(int shape, int layer, int index, int physicsLayer, bool white)
    {
        ToEditor();
        // For rod 10, layer field 1 gives LayerIndex 1 and physics layer 9, white. Layer field 2
        // gives index 2 and layer 10, tinted. Ball -1 given 2 keeps index 1, layer 0 and white.
        Sem.SetObjs(new ArrayList { R(shape, 0, 0, 0, 0, 0, 1, layer, 1, 1) });
        GameObject go = Obj("InGameObjects").GetComponentsInChildren<ObjInfo>()[0].gameObject;
        Assert.Equal(index, go.GetComponent<ObjInfo>().LayerIndex);
        Assert.Equal(physicsLayer, go.layer);
        Assert.Equal(white, Col(go) == Color.white);
    }

    [Theory]
    [InlineData(50, 10)]
    [InlineData(10, 11)]
    public void ANewerVersionRecordStopsLoadingAndAsksForAnUpdate(int shape, int fields)
    {
        ToEditor();
        // The middle record has either shape 50 or eleven fields. Loading stops there with the
        // update panel, so the cube before it is made and the rod after it is not.
        Sem.SetObjs(new ArrayList { R(30, 0, 0, 0, 0, 0, 1, 1), R(new double[fields].Select((v, i) => i == 0 ? shape : 1.0).ToArray()), R(10, 0, 0, 0, 0, 0, 1, 1) });
        Assert.True(Obj("updatePanel").activeSelf);
        Assert.Equal(1, Count("PhysicsObjects"));
    }

    [Theory]
    [InlineData(100, true)]
    [InlineData(101, false)]
    public void PartsCanBeAddedUpTo101(int parts, bool can)
    {
        ToEditor();
        // The cubes are created directly. 100 of them leave room for the axis added through the
        // menu, while 101 block it and show CantAdd.
        for (int i = 0; i < parts; i++) Sem.instantiateShapeOf(30);
        Assert.Equal(can, Sem.IsEnableAddObj());
        Run("click Category1", "click Part0");
        Assert.Equal(can, Count("Axes") == 1);
        Assert.Equal(!can, Obj("CantAdd").activeSelf);
    }
}
