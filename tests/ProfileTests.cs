using UnityEngine;
using Xunit;

public class ProfileTests : WorldTest
{
    [Fact]
    public void AddedPlayerStaysInItsSlotAfterARestart()
    {
        UnityHost.Build(() => Scenes.UserScreen());
        UnityHost.Step();
        var screen = Object.FindObjectOfType<mtaUserScreen>();
        screen.AddBtn[1].GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        screen.NameInputField.text = "Ana";
        screen.mta_ValidateAddUser();

        Restart();
        UnityHost.Build(() => Scenes.UserScreen());
        UnityHost.Step();
        screen = Object.FindObjectOfType<mtaUserScreen>();
        Assert.Equal("Ana", screen.AvatarBtn[1].GetComponent<mtaUIAvatar>()._Name.text);
        Assert.True(screen.AvatarBtn[1].GetBool("ON_NORMAL"));
        Assert.True(screen.AddBtn[1].GetBool("ON_DISABLED"));
    }
}
