/*
 * Defines state ids and a small state machine, plus the two queue states for a customer. Each
 * state keeps the FSMSystem and Customer it was built with. FSMSystem keeps its states in a list
 * searched by ID and makes the first added state current without entering it. ChangeState calls
 * DoLeaving on the old state, then DoEntering on the new one. QueueMoveState tweens the customer
 * to its queue spot and then switches to QueueWaitState, which idles and hands the customer to its
 * booth.
 */
using DG.Tweening;
using UnityEngine;
using Qarth;
using System;
using System.Collections.Generic;

//状态存档。若有新增，写成常量填写在TableColumns中。
namespace SydaTia 
{
	/// <summary>
	/// 状态号
	/// </summary>
    public enum StateID
    {
        //客流类
        QueueMove = 0,
		QueueWait = 1,
		LeaveMove = 2,
		LeaveEnd = 3,

		//员工类
		GoToCook = 4,
		Coising = 5,
		ClaimCooked = 6,
		WaitForClaim = 7,
		GoToSeller = 8,
		Selling = 9,
		ClaimGroceriesd = 10,
		WaitForAssign = 11,
		Begging = 12,


		//狮子类
		LionIdle = 13,

		Stroll = 14,
    }

}

namespace SydaTia.Game
{
	/// <summary>
	/// 状态类
	/// </summary>
    public abstract class FSMState
    {
        /// <summary>
        /// Lets a state switch the machine itself, as QueueMoveState does when its move ends.
        /// </summary>
        protected FSMSystem m_fsm;
        protected Customer m_Customer;

        /// <summary>
        /// Each concrete state sets this in its constructor; FSMSystem finds states only by this
        /// id.
        /// </summary>
        protected StateID stateID;
        public StateID ID { get { return stateID; } }

		//若有需求，可重写实现入读。
		public virtual void DoEntering()
		{

        }

		//若有需求，可重写实现离去。
		public virtual void DoLeaving()
		{

		}

		//以后可能得Update作用
		public virtual void DoStaying()
		{

		}
    }



	/// <summary>
	/// 状态机类
	/// </summary>
	public class FSMSystem
    {
        //维护状态记录
        private List<FSMState> states;
        
        //状态的状态。
        private StateID currentStateID;
        public StateID CurrentStateID { get { return currentStateID; } }

        private FSMState currentState;
        public FSMState CurrentState { get { return currentState; } }
        
        //创建这个链表。
        public FSMSystem()
        {
            states = new List<FSMState>();
        }


        //增加一个状态到表中。
        public void AddState(FSMState s)
        {
			if(s == null)
			{
				Log.e("FSM ERROR: Null reference is not allowed");
			}

            //如果是第一个添加的状态，那么当前状态就修改成该状态。
            if(states.Count == 0)
            {
                // The first state becomes current without DoEntering, so its entry behaviour runs
                // only when ChangeState later selects it.
                states.Add(s);
                currentState = s;
                currentStateID = s.ID;
                return;
            }


            // 如果已经记录了这个状态，不允许再次添加。
            foreach (FSMState state in states)
            {
                // A second state with an id already in the list is rejected and logged.
                if (state.ID == s.ID)
				{
					Log.e("FSM ERROR: Impossible to add state " + s.ID.ToString() + " because state has already been added");
					return;
                }
            }
            states.Add(s);
        }
        

        //Delete not be used too often.
        //这个方法极少被用到。
        public void DeleteState(StateID id)
        {
            //最坏情况下查找自身状态数目的状态量，删除掉那个值。
            foreach (FSMState state in states)
            {
                if (state.ID == id)
                {
                    // Returning right after Remove keeps the foreach from continuing over a
                    // changed list.
                    states.Remove(state);
                    return;
                }
            }
            Log.e("FSM ERROR: Impossible to delete state "+ id.ToString()+". It was not on the list of states");
        }



        //This is used only for not normal state transitions.
        //这个方法只能作为一个跳跃状态的方法。
        public void ChangeState(StateID id)
        {
			currentStateID = id;

			//在记录中从头查找需要的那个和最后一个状态id相同的状态。
			foreach(FSMState state in states)
            {
                // Leaving runs on the old state before entering the new one; asking for the
                // current id leaves and re-enters the same object.
                if(state.ID == currentStateID)
                {
					//离开当前状态，并进入新的状态。
					currentState.DoLeaving();
					currentState = state;
					currentState.DoEntering();
                    return;
                }
            }
            
        }


    }

	/// <summary>
	/// 客流：排队移动状态
	/// </summary>
	public class QueueMoveState : FSMState
    {
		private Tweener m_MoveTweener;
		private float moveDuration = 6f;

		public QueueMoveState(FSMSystem fsm, Customer man)
		{
			stateID = StateID.QueueMove;
			m_fsm = fsm;
			m_Customer = man;
		}



		public override void DoEntering()
		{
			base.DoEntering();
			
			m_Customer.PlayAni(0, "walk", true);

			// Every queue move takes 3 s whatever its distance.
			moveDuration = 3f;
			// When the tween completes the machine switches to QueueWait, running this state's
			// DoLeaving and the wait state's DoEntering.
			ManMove(m_Customer.transform.position, m_Customer.ChecekQueueMoveEndPos(), () =>
			{
					m_fsm.ChangeState(StateID.QueueWait);

			});
		}

		public override void DoLeaving()
		{
			base.DoLeaving();
		}

		public override void DoStaying()
		{
			base.DoStaying();
			// Killing the move tween stops the customer where it stands, and its completion
			// callback does not run.
			m_MoveTweener.Kill();
		}


		private void ManMove(Vector3 startpos, Vector3 endPos, Action Act = null)
		{
			// The tween is stored so DoStaying can kill it.
			m_MoveTweener = m_Customer.gameObject.transform.DOMove(endPos, moveDuration)
			.OnComplete(() =>
			{
				//到达和激活毫无关联，到达只是位置，
				if(Act != null)
				{
					Act();
				}
			});
		}
	}

	/// <summary>
	/// 客流：排队状态
	/// </summary>
	public class QueueWaitState : FSMState
	{
		public QueueWaitState(FSMSystem fsm, Customer man)
		{
			stateID = StateID.QueueWait;
			m_fsm = fsm;
			m_Customer = man;
		}

		public override void DoEntering()
		{
			base.DoEntering();

			m_Customer.PlayAni(0, "idle", true);

			// Hands the customer to the booth it entered once it stands idle in the queue.
			m_Customer.m_EnterBooth.EnterBoothAct(m_Customer);
		}

		public override void DoLeaving()
		{
			base.DoLeaving();
		}

		public override void DoStaying()
		{
			base.DoStaying();
		}
    }
}
