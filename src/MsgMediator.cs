/*
 * Interface for handlers that take a message type, a payload and a callback action.
 */
using System;
using UnityEngine;

public interface MsgMediator
{
    void handleMsg(MsgFacade.MsgType msgId, object body, System.Action action);
}
