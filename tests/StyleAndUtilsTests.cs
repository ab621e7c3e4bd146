/*
 * Tests style loading and lookups, the parsing of a node's behaviour, and the Utils string and
 * angle helpers, all on the engine without starting an application. LoadStyles writes the JSON to
 * a temporary file and deletes it as soon as Style.LoadStyleFromModule returns, so the load has to
 * finish inside that call. A later file merges into the style with the same ref rather than
 * replacing it, which the first test relies on.
 */
using System.IO;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Style (style files as the modules write them), Behavior (node "behaviour") and Utils' parsers.
/// </summary>
public class StyleAndUtilsTests : EngineTest
{
    static void LoadStyles(string pJson)
    {
        string lPath = Path.GetTempFileName();
        File.WriteAllText(lPath, pJson);
        Style.LoadStyleFromModule(lPath);
        File.Delete(lPath);
    }

    [Fact]
    public void Style_ParsesValuesAndMergesFiles()
    {
        // The second file adds keys to TestDpt, while the first file's keys stay readable.
        LoadStyles(@"[{""ref"": ""TestDpt"", ""DepartementalMenu_mainColor"": ""(255, 0, 0, 51)"", ""DepartementalMenu_logo"": """",
            ""DepartementalMenu_dptButtonTextMargin"": ""(1.5,2,3)""}, {""ref"": ""TestText"", ""Text_color"": ""(0,0,255)""}]");
        LoadStyles(@"[{""ref"": ""TestDpt"", ""DepartementalMenu_secondaryColor"": ""#00FF00"", ""ImageAndTextPopup_width"": 420.5,
            ""DepartementalMenu_header"": ""test_header.png""}]");
        Style lStyle = Style.GetStyle("TestDpt");

        // Four-component colours are given in 0..255, so alpha 51 / 255 = 0.2.
        Assert.Equal(new Color(1, 0, 0, 0.2f), lStyle.GetColor(DptMenuStyle.mainColor));
        Assert.Equal(new Color(0, 1, 0), lStyle.GetColor(DptMenuStyle.secondaryColor));
        // An unset colour reads as white, an unset float as 0 and an unset string as null.
        Assert.Equal(Color.white, lStyle.GetColor(DptMenuStyle.homeColorBg));
        // A three-value vector gets 0 for w, and GetVec2 keeps only the first two values.
        Assert.Equal(new Vector4(1.5f, 2, 3, 0), lStyle.GetVec4(DptMenuStyle.homeDptButtonText_margin));
        Assert.Equal(new Vector2(1.5f, 2), lStyle.GetVec2(DptMenuStyle.homeDptButtonText_margin));
        // A style holds keys of any prefix: the popup width sits in the TestDpt style.
        Assert.Equal(420.5f, lStyle.GetFloat(ImageAndTextPopupStyle.width));
        Assert.Equal(0f, lStyle.GetFloat(ImageAndTextPopupStyle.height));
        Assert.Null(lStyle.GetString(DptMenuStyle.homeText));
        // The sprite is named after the file without its extension.
        Assert.Equal("test_header", lStyle.GetSprite(DptMenuStyle.Header).name);
        Assert.Null(lStyle.GetSprite(DptMenuStyle.Logo));
        // An empty value exists as a key but counts as empty, and it yields no sprite.
        Assert.True(lStyle.InfoExist(DptMenuStyle.Logo));
        Assert.False(lStyle.InfoExistAndNotNullOrEmpty(DptMenuStyle.Logo));
        Assert.Null(Style.GetStyle("NoSuchStyle"));

        Text lText = new GameObject("T").AddComponent<Text>();
        // Applies the style's "(0,0,255)" colour to the text, which becomes pure blue.
        Style.ApplyOnText("TestText", lText);
        Assert.Equal(new Color(0, 0, 1), lText.color);
    }

    [Fact]
    public void Behavior_ReadsTemplatesStyleWorldAndModules()
    {
        LoadStyles(@"[{""ref"": ""TestBhv"", ""Track_deltaHeight"": ""3""}]");
        JSONNode lNode = JSON.Parse(@"{""id"": ""a"", ""functions"": {""openable"": true}, ""behaviour"": {""main"": ""FicheRando"", ""menu_item"": ""VtkMenuItem"",
            ""style"": ""TestBhv"", ""world"": {""geometry"": {""type"": ""LineString""}}, ""modules"": {""highlight"": {""menu"": true}}}}");
        // Templates, style, world and modules come from the node's behaviour object, while
        // functions come from the node's top level.
        Behavior lBhv = new DataNode("a", "/a", lNode, "A", "-1").Behaviour;

        Assert.Equal("FicheRando", lBhv.MainTemplate);
        Assert.Equal("VtkMenuItem", lBhv.MenuItemTemplate);
        Assert.Same(Style.GetStyle("TestBhv"), lBhv.WorldStyle);
        Assert.Equal("LineString", lBhv.WorldNode["geometry"]["type"].Value);
        Assert.True(lBhv.ModulesNode["highlight"]["menu"].AsBool);
        Assert.True(lBhv.FunctionsNode["openable"].AsBool);

        // Without JSON the behaviour falls back to an empty main template, a null world node and a
        // style lacking the key.
        Behavior lEmpty = new Behavior(null, null);
        Assert.Equal("", lEmpty.MainTemplate);
        Assert.Null(lEmpty.WorldNode);
        Assert.False(lEmpty.MainStyle.InfoExist("Track_deltaHeight"));
        // Compared with == because SimpleJSON returns a placeholder for a missing key, and that
        // placeholder equals null only through its operator.
        Assert.True(lEmpty.ModulesNode["highlight"] == null);
    }

    [Fact]
    public void Utils_ParsesVectorsDurationsAndText()
    {
        Assert.Equal(new Vector4(1, -2.5f, 0, 0), Utils.Str2Vec4("(1, -2.5)"));
        Assert.Equal(new Vector4(), Utils.Str2Vec4(null));
        // Hours and minutes: 2h30 is 2 × 60 + 30 = 150.
        Assert.Equal(150, Utils.StrDurationToMinutes("2h30"));
        Assert.Equal(65, Utils.StrDurationToMinutes("1h05"));
        Assert.Equal(120, Utils.StrDurationToMinutes("2h"));
        Assert.Equal(45, Utils.StrDurationToMinutes("45min"));
        // Days count as 24 hours, so 3 × 1440 = 4320.
        Assert.Equal(4320, Utils.StrDurationToMinutes("3 jours"));
        Assert.Equal(0, Utils.StrDurationToMinutes(""));
        Assert.Equal("Lundi", Utils.UpperFirstLetter("lundi"));
        // 290 s is 4.83 minutes, shown rounded to 5.
        Assert.Equal("5 min", Utils.SecondsToDisplayMinutes(290));
    }

    [Fact]
    public void Utils_AngleOffAroundAxis_IsSignedAndIgnoresTheAxis()
    {
        // Signed angle of the first vector from the second around the axis: right lies 90° from
        // forward around up.
        Assert.Equal(90f, Utils.AngleOffAroundAxis(Vector3.right, Vector3.forward, Vector3.up), 3);
        // The component along the axis is ignored, leaving (-1, 0, 1), which lies 45° on the
        // negative side of forward.
        Assert.Equal(-45f, Utils.AngleOffAroundAxis(new Vector3(-1, 5, 1), Vector3.forward, Vector3.up), 3);
    }
}
