/*
 * Sends a behavior-tree event named by eventName. It first registers command_, which holds
 * CommandName, as an owner variable under the same name, then passes up to three arguments. For
 * CurrentAction with IsWaitResponse, it locks the blackboard mutex and stays Running until another
 * task, such as Mutex, writes UnLock. CurrentThinking unlocks the mutex, and every other path
 * through Send returns Success.
 */
using System;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Quabetro.BehaviorDesigner;
using UnityEngine;

namespace Quabetro.BehaviorDesigner
{
    [TaskCategory("Quabetro")]
    [TaskName("神経伝達")]
    [TaskDescription("Sahred String の変数名を SendEvent する" + "Success: 常に")]
    public class Nerve : SendEvent
    {
        public enum MutexTypes
        {
            Lock,
            UnLock
        }
        
        private readonly SharedString command_ = new SharedString();

        [Header("脳 or 身体が実行すべきモード")]
        public string CommandName;
        public bool IsWaitResponse;
        
        private BlackBoard blackBoard_;
        
        public sealed override void OnAwake()
        {
            blackBoard_ =GetComponent<FigureAi>().BlackBoard;
            // CommandName is copied only here, so a change to it after awake is not sent.
            command_.Value = CommandName;
        }

        private enum StatusTypes
        {
            Send,
            Wait,
        }

        private StatusTypes status_;

        public override void OnStart()
        {
            // Each run begins in Send, so a previous Wait does not carry over.
            status_ = StatusTypes.Send;
        }
        
        public override TaskStatus OnUpdate()
        {
            switch ( status_)
            {
                case StatusTypes.Send:
                    // 受け取れるよう登録 /Assets/Scripts/Quabetro/Generic/Structural/GenericStrategySaiBlackBoard.cs
                    Owner.SetVariable(eventName.Name, command_);
                
                    // 空なら、値なし
                    if (argument1 == null || argument1.IsNone)
                    {
                        Owner.SendEvent(eventName.Name);
                    }
                    else if (argument2 == null || argument2.IsNone)
                    {
                        // Arguments are passed only up to the first unset one: if argument2 is
                        // unset, argument3 is dropped even when it is set.
                        Owner.SendEvent(eventName.Name, argument1.GetValue());
                    }
                    else if (argument3 == null || argument3.IsNone)
                    {
                        Owner.SendEvent(eventName.Name, argument1.GetValue(), argument2.GetValue());
                    }
                    else
                    {
                        Owner.SendEvent(eventName.Name, argument1.GetValue(), argument2.GetValue(), argument3.GetValue());
                    }

                    // The event has already been sent whatever its name; this switch only decides
                    // the mutex value and whether to wait.
                    switch (eventName.Name)
                    {
                        case "CurrentAction":
                            if (IsWaitResponse)
                            {
                                blackBoard_.Mutex = MutexTypes.Lock;
                                status_ = StatusTypes.Wait;
                                return TaskStatus.Running;
                            }

                            break;
                        case "CurrentThinking":
                            blackBoard_.Mutex = MutexTypes.UnLock;
                            return TaskStatus.Success;
                        default:
                            Logger.LogError(Game.Marker.D().Text);
                            return  TaskStatus.Success;
                    }
                    return  TaskStatus.Success;
                case StatusTypes.Wait:
                    
                    // Stays Running while the mutex is Lock; any task writing UnLock to the
                    // blackboard ends the wait with Success.
                    if (blackBoard_.Mutex == MutexTypes.Lock)
                    {
                        return  TaskStatus.Running;
                    }
                    return  TaskStatus.Success;
            }

            throw new Exception(Game.Marker.D().Text);
        }
    }
}
