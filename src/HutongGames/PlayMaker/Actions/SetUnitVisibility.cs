/*
 * PlayMaker action that, on entering, sets the owner Unit's IsVisible to the configured value and
 * finishes at once. The previous visibility is stored in initialVisibility before it is
 * overwritten. A missing object returns without a message, while a missing Unit logs an error.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.Enemy)]
    [Tooltip(" on a Game Object.")]
    public class SetUnitVisibility : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Unit))]
        public FsmOwnerDefault gameObject;

        [Tooltip("Should the object be set to visible or invisible?")]
        public FsmBool visible;

        [Tooltip("Resets to the initial visibility once\nit leaves the state")]
        public bool resetOnExit;

        // save state
        private Unit unit;

        private bool initialVisibility;

        public override void Reset()
        {
            gameObject = null;
            visible = false;
            resetOnExit = true;

            // save state
            unit = null;
            initialVisibility = false;
        }

        public override void OnEnter()
        {
            DoSetVisibility(Fsm.GetOwnerDefaultTarget(gameObject));
            // Finish runs even when the object or Unit was missing.
            Finish();
        }

        private void DoSetVisibility(GameObject go)
        {
            if (go == null)
            {
                return;
            }

            unit = go.GetComponent<Unit>();

            if (unit == null)
            {
                LogError("Missing Component!");
                return;
            }

            // set state

            this.initialVisibility = this.unit.IsVisible;
            this.unit.IsVisible = this.visible.Value;
        }
    }
}
