/*
 * Strolling state for a customer: it tweens the customer along the shared path points from a start
 * index to a target, one point per 7-second move, and flips the customer to face the way it walks.
 * At the target, an index of 12 or more sends the customer back to the pool. Otherwise the
 * customer claims a queue slot and switches to queue moving. If the booth's queue is full, it
 * moves on toward the next booth, or toward 12 when none is left.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace SydaTia.Game
{
	public class StrollState : FSMState
	{
		private List<Transform> path = new List<Transform>();

		private int Start_Index;

		private int Target_Index;

		private Tweener m_MoveTweener;

		private float moveDuration = 7f;
		
		public StrollState (FSMSystem fsm, Customer man)
		{
			stateID = StateID.Stroll;
			m_fsm = fsm;
			m_Customer = man;
			path = Qarth.TMonoSingleton<GameCtrl>.S.PathPoints;
		}
		public override void DoEntering ()
		{
			base.DoEntering ();
			Start_Index = m_Customer.Stroll_Start_Index;
			Target_Index = m_Customer.Stroll_Target_Index;
			ManMove ();
			m_Customer.PlayAni (0, "walk", true);

		}
		public override void DoLeaving ()
		{
			// Killing the tween keeps a pending OnComplete from moving the customer after the
			// state has changed.
			base.DoLeaving ();
			if (m_MoveTweener != null)
				m_MoveTweener.Kill ();
		}
		private void ManMove ()
		{
			float direction = path [Start_Index].position.x - m_Customer.transform.position.x > 0 ? 1 : -1;
			m_Customer.transform.localScale = new Vector3 (direction, 1, 1);
			// Even path points get a random x offset to the right and odd ones to the left, so
			// walkers do not all follow one line.
			float dis = (Start_Index % 2 == 0) ? Qarth.RandomHelper.Range (0f, 1f) : Qarth.RandomHelper.Range (-1f, 0f);
			
			m_MoveTweener = m_Customer.transform.DOMove (path [Start_Index].position+new Vector3(dis,0,0), moveDuration, false).
				OnComplete (delegate {
				if (Start_Index >= Target_Index) {
					EndState ();
					return;
				}
				Start_Index++;
				ManMove ();
			});
		}

		private void EndState ()
		{
			if (Target_Index >= 12) {
				m_Customer.ClearSelf ();
				return;
			}
			if (!m_Customer.m_EnterBooth.AddLineIndex (m_Customer)) {
				Start_Index++;
				m_Customer.Stroll_Start_Index = Start_Index;
				if (m_Customer.CheckEnterBooth () == null) {
					Target_Index = 12;
				} else {
					Target_Index = m_Customer.m_EnterBooth.booth_td.enterBoothId;
				}
				m_Customer.Stroll_Target_Index = Target_Index;
				ManMove ();
			} else {
				m_fsm.ChangeState (StateID.QueueMove);
			}

		}

	}
}
