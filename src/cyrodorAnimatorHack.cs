/*
 * Sets a bool parameter on one of several listed Animators from one colon-separated command such
 * as "Door:OPEN:true", which names the target GameObject, the parameter and the value.
 */
using UnityEngine;

public class cyrodorAnimatorHack : MonoBehaviour {

    public Animator[] _AnimatorsToHack;

    public void cyrodor_SS_SetTransition(string strCommand) {
        string[] tabstrCommands = strCommand.Split(':');
        cyrodorDebug.Assert(tabstrCommands.Length == 3, "cyrodor Animation Event: the Animation event must have the format GAMEOBJECT:TRANSITION_NAME:true/false");
        if (tabstrCommands.Length != 3) {
            return;
        }

        Animator animatir = null;
        // The first Animator whose GameObject name matches is used; with no match the command does
        // nothing.
        for (int idX = 0; idX < _AnimatorsToHack.Length; idX++) {
            if (_AnimatorsToHack[idX].gameObject.name == tabstrCommands[0]) {
                animatir = _AnimatorsToHack[idX];
                break;
            }
        }
        if (animatir == null) {
            return;
        }
        // Only the exact lowercase strings true and false act; any other value sets nothing.
        if (tabstrCommands[2] == "true") {
            animatir.SetBool(tabstrCommands[1], true);
        }

        if (tabstrCommands[2] == "false") {
            animatir.SetBool(tabstrCommands[1], false);
        }
    }

}
