using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MenuScenes;
using E = EasyTouchTrigger.EventName;
using K = EasyTouchTrigger.ParameterKind;

public class MenuTests : WorldTest
{
    static void Near(Vector3 want, Vector3 got) => Assert.True(Vector3.Distance(want, got) < 1e-3f, $"{want} != {got}");

    [Fact]
    public void MenuTreeTakesItsTwoColours()
    {
        mtaMenuTreeColor tree = null;
        UnityHost.Build(() =>
        {
            tree = Add<mtaMenuTreeColor>("TREE");
            tree._TreeLeaves = Add<SpriteRenderer>("FEUILLAGE_SPRITE", tree.transform);
            tree._TreeTrunk = Add<SpriteRenderer>("TRONC_SPRITE", tree.transform);
            tree._LeafColor = new Color(0, 1, 0, 1);
            tree._TrunkColor = new Color(0.5f, 0.3f, 0.1f, 1);
        });
        UnityHost.Step();
        Assert.Equal(new Color(0, 1, 0, 1), tree._TreeLeaves.color);
        Assert.Equal(new Color(0.5f, 0.3f, 0.1f, 1), tree._TreeTrunk.color);
        tree._LeafColor = new Color(1, 0, 0, 1);
        UnityHost.Step();
        Assert.Equal(new Color(1, 0, 0, 1), tree._TreeLeaves.color);
    }

    [Fact]
    public void BillboardTurnsWithTheMainCameraFoundLate()
    {
        Transform sprite = null;
        UnityHost.Build(() => sprite = Add<mta_billboard>("BILLBOARD", null, 3, 1).transform);
        UnityHost.Step();
        Assert.True(Threw());   // no main camera yet: dereferences null
        Camera cam = null;
        UnityHost.Build(() => cam = Cam(false));
        UnityHost.Step();
        Near(new Vector3(0, 0, -1), sprite.forward);
        cam.transform.rotation = Quaternion.Euler(0, 90, 0);
        UnityHost.Step();
        Near(new Vector3(-1, 0, 0), sprite.forward);
    }

    [Fact]
    public void ScenePickerButtonLoadsTheSceneNamedAfterIt()
    {
        UnityHost.RegisterScene("EP-03-P02", () => Go("EP3"));
        UnityHost.Build(() =>
        {
            var picker = Add<mtaEpisodeAcces>("PICKER");
            var btn = Add<Button>("EP_03_P02", picker.transform);
            btn.onClick.AddListener(() => picker.mta_UI_LoadLevel(btn.gameObject));
        });
        UnityHost.Step();
        GameObject.Find("EP_03_P02").GetComponent<Button>().onClick.Invoke();
        Assert.Equal("EP-03-P02", Application.loadedLevelName);
        Assert.NotNull(GameObject.Find("EP3"));
        Assert.Null(Object.FindObjectOfType<mtaLevelLoader>());
    }

    [Fact]
    public void ProfiledLauncherTogglesItsPrefabsScriptWithItself()
    {
        var prefab = UnityHost.Prefab(() => { var go = new GameObject("PROFILED"); go.AddComponent<cyrodorValue>(); return go; });
        mtaProfiledLauncher host = null, wrong = null;
        UnityHost.Build(() =>
        {
            host = Add<mtaProfiledLauncher>("HOST");
            wrong = Add<mtaProfiledLauncher>("WRONG");
            host._ProfiledObjects = wrong._ProfiledObjects = prefab;
            host.ComponentToToggle = "cyrodorValue";
            wrong.ComponentToToggle = "mta_billboard";
        });
        UnityHost.Step();
        var x = host.transform.GetChild(0).GetComponent<cyrodorValue>();
        var y = wrong.transform.GetChild(0).GetComponent<cyrodorValue>();
        Assert.Equal(1, host.transform.childCount);
        host.gameObject.SetActive(false);
        wrong.gameObject.SetActive(false);
        Assert.False(x.enabled);
        Assert.True(y.enabled);
        host.gameObject.SetActive(true);
        Assert.True(x.enabled);
    }
}
