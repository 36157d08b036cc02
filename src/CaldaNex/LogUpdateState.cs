/*
 * State whose Load returns null and whose lifecycle overrides do nothing; message is only stored.
 */
using UnityEngine;

namespace CaldaNex
{
public class LogUpdateState : State
{
    public string message;
    public override GameObject Load()
    {
        return null;
    }

    public override void Enter()
    {
    }

    public override void Update()
    {
    }

    public override void Exit()
    {
    }
}
}
