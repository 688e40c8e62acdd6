/*
 * Sorts the inspector-assigned item buttons in place when the state is entered, then logs
 * completion. Array.Sort needs the buttons to be comparable and throws InvalidOperationException
 * otherwise. The local variable is the same array, so the field itself is reordered.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Game Logic - Main Game")]
    [Tooltip("Setup Item UI")]
    public class ItemSetup : FsmStateAction
    {
        [RequiredField]
        [Tooltip("SloetItem")]
        [CheckForComponent(typeof(SlotItemButton))]
        public SlotItemButton[] itemButtonsGameObject;

        public override void Reset()
        {

        }

        public override void OnEnter()
        {
            var itemButtons = itemButtonsGameObject;
            System.Array.Sort(itemButtons);
            Debug.Log("Finish load ItemSetup ");
        }
    }
}
