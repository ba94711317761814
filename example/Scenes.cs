/*
 * Builds in code the objects of the two start scenes and registers them with UnityHost under
 * SPLASH and USER_SCREEN. It also writes an empty expansion file where GooglePlayDownloader looks
 * for one. UserScreen puts three avatar buttons (each with an mtaUIAvatar holding name, score and
 * image) and three add buttons under UserManagement, and builds an inactive EditManagement panel
 * with the name field, delete, validate and an eight-image gallery. It then fills mtaUserScreen's
 * fields and wires each button's click to one of its mta_ methods.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: what the scene files of the start hold (objects, components and their
/// inspector values, button wiring). Art is blank.
/// </summary>
public static class Scenes
{
    public static void RegisterStart()
    {
        UnityHost.RegisterScene("SPLASH", Splash);
        UnityHost.RegisterScene("USER_SCREEN", () => UserScreen());
    }

    public static void Splash()
    {
        var splash = new GameObject("SPLASH_SCREEN");
        var anim = new GameObject("SPLASH_ANIM").AddComponent<Animator>();
        anim.transform.parent = splash.transform;
        // The animator sits on a child object, and mtaLoadingScript reaches it only through this
        // field, which Program reads ANDROID_LOAD from.
        splash.AddComponent<mtaLoadingScript>()._SpashScreenAnimator = anim;
    }

    /// <summary>Places the blank expansion file that an installed copy of the game has.</summary>
    public static void InstallExpansionFile()
    {
        string dir = GooglePlayDownloader.GetExpansionFilePath();
        Directory.CreateDirectory(dir);
        File.WriteAllBytes(Path.Combine(dir, "main.1.game.obb"), new byte[0]);
    }

    /// <summary>
    /// Each UI object gets a RectTransform at creation. SetParent with worldPositionStays false
    /// keeps its local values instead of recomputing them to hold its world position.
    /// </summary>
    static T UI<T>(string name, Transform parent) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Returns the same button, so creation and wiring fit in one expression, as with DeleteButton.
    /// </summary>
    static Button Click(Button b, Action onClick) { b.onClick.AddListener(() => onClick()); return b; }

    public static mtaUserScreen UserScreen()
    {
        var root = new GameObject("USER_SCREEN");
        var cam = new GameObject("Main Camera").AddComponent<Camera>();
        // Tagged MainCamera so Camera.main finds it; at z -10 it looks along +z toward objects at
        // z 0.
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        var users = new GameObject("UserManagement", typeof(RectTransform));
        users.transform.SetParent(root.transform, false);
        var edit = new GameObject("EditManagement", typeof(RectTransform));
        edit.transform.SetParent(root.transform, false);
        // Built inactive, so all its children (gallery, delete confirmation) start hidden too.
        edit.SetActive(false);

        var add = new Animator[3];
        var avatars = new Animator[3];
        var images = new Sprite[8];
        for (int i = 0; i < images.Length; i++)
            images[i] = new Sprite { name = "AVATAR_" + i };
        // AvatarBtn[i] and AddBtn[i] are filled in the same pass, so one index names the same slot
        // in both arrays and in mtaUIAvatar._Index.
        for (int i = 0; i < 3; i++)
        {
            var avatar = UI<Animator>("AVATAR_BTN_" + i, users.transform);
            var ui = avatar.gameObject.AddComponent<mtaUIAvatar>();
            ui._Index = i;
            ui._Name = UI<Text>("NAME", avatar.transform);
            ui._Score = UI<Text>("SCORE", avatar.transform);
            ui._Avatar = UI<Image>("IMAGE", avatar.transform);
            avatar.gameObject.AddComponent<Button>();
            avatars[i] = avatar;
            add[i] = UI<Animator>("ADD_BTN_" + i, users.transform);
            add[i].gameObject.AddComponent<Button>();
        }
        var credits = UI<Button>("CREDITS_BTN", users.transform);

        var screen = root.AddComponent<mtaUserScreen>();
        screen.AddBtn = add;
        screen.AvatarBtn = avatars;
        screen.UserManagement = users;
        screen.EditManagement = edit;
        screen.AvatarImages = images;
        screen.NameInputField = UI<InputField>("NAME_INPUT", edit.transform);
        screen.DeleteButton = Click(UI<Button>("DELETE_BTN", edit.transform), screen.mta_DeletePlayer);
        Click(UI<Button>("VALIDATE_BTN", edit.transform), screen.mta_ValidateAddUser);
        screen.DeleteConfirmation = UI<Animator>("DELETE_CONFIRMATION", edit.transform);
        Click(UI<Button>("CONFIRM_BTN", screen.DeleteConfirmation.transform), screen.mta_ConfirmDelete);
        Click(UI<Button>("CANCEL_BTN", screen.DeleteConfirmation.transform), screen.mta_CancelDelete);
        screen.AvatarHilight = UI<Image>("AVATAR_HILIGHT", edit.transform).gameObject;
        for (int i = 0; i < images.Length; i++)
        {
            var pick = UI<Button>("GALLERY_" + i, edit.transform);
            // Gallery buttons are placed 100 units apart on the row y -200: GALLERY_0 at x 0,
            // GALLERY_7 at x 700.
            pick.transform.localPosition = new Vector3(100 * i, -200, 0);
            var sprite = new GameObject("SPRITE").AddComponent<SpriteRenderer>();
            sprite.transform.SetParent(pick.transform, false);
            sprite.sprite = images[i];
            // The lambda captures pick, declared inside the loop, so each button passes its own
            // GameObject. A capture of i would see its final value 8.
            Click(pick, () => screen.mta_ChooseAvatarImage(pick.gameObject));
        }
        for (int i = 0; i < 3; i++)
        {
            // a and v are declared per iteration so each closure keeps its own slot's objects.
            var a = add[i].gameObject; var v = avatars[i].gameObject;
            Click(a.GetComponent<Button>(), () => screen.mta_InitiateAddUser(a));
            Click(v.GetComponent<Button>(), () => screen.mta_StartToPlay(v));
            // EDIT_BTN is a child of the avatar button, so one avatar has a start click on itself
            // and an edit click on the child.
            Click(UI<Button>("EDIT_BTN", v.transform), () => screen.mta_EditAvatar(v));
        }
        Click(credits, screen.mta_LaunchCredits);
        var tipi = UI<Animator>("TIPI", root.transform).gameObject;
        Click(tipi.AddComponent<Button>(), () => screen.mta_EnableAllBadges(tipi));
        screen._Camera = cam;
        // NUIT and FADER are made without a parent, outside the USER_SCREEN hierarchy.
        screen._NuitAnimator = new GameObject("NUIT").AddComponent<Animator>();
        screen._Fader = new GameObject("FADER").AddComponent<Animator>();
        return screen;
    }
}
