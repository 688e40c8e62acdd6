/*
 * Lists the ordered steps of four tutorial flows as nested enums. Each flow starts at StartPhase
 * and ends at EndPhase.
 */
using UnityEngine;

public class UITutorialPhase{

    public enum SelectMenu {
        /// <summary>
        /// Only this enum sets 0 explicitly, but StartPhase is 0 by default in all four enums, and
        /// each following member is one higher.
        /// </summary>
        StartPhase = 0,
        ClickEmptySlot,
        SelectData,

        EndPhase
    };

    public enum ScienceLab{
        StartPhase,
        //select cell inventory
        ClickInventoryCell,
        // Select research/upgrade
        ClickResearchOrUpgradeBtn,

        ClickResourceSlot,
        SelectResource,

        HideResultWindow,

        EndPhase
    };

    public enum RepairLab{
        StartPhase,
        //Empty slot
        ClickEmptySlot,
        //Select robot
        SelectRobot,
        //Click finish now
        ClickFinishNow,

        EndPhase
    };

    public enum Gotcha{
        StartPhase,
        ClickNormalMachine,
        ClickOKBtn,

        EndPhase
    };
}
