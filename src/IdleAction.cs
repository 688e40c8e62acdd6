/*
 * PlayerAction subtype that adds nothing to its base class.
 */
using UnityEngine;

public class IdleAction : PlayerAction
{
    public IdleAction()
    {
    }
}
