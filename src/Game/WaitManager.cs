/*
 * Tracks completion tickets grouped by WaitType: code that must finish before a phase continues
 * takes a ticket, and waiters poll until every ticket of their types is complete. A type with no
 * tickets counts as complete, so tickets have to exist before anyone waits on that type.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;

namespace Game
{
	/// <summary>
	/// 起動処理などの完了待ちを管理する。
	/// 各ステートはCreateTicketでWaitTicketを取得し、
	/// 処理が終わったらWaitTicketのComplete()で完了を通知する。
	/// </summary>
	public class WaitManager
	{
		public enum WaitType
		{
			GameStart,           // ゲームの起動。
			GameInitialize,// ゲーム開始前の初期化。
			CreateObject,         //オブジェクトの作成中
		}

		//ステートごとにWaitTicketを作成する。
		public WaitTicket CreateTicket(WaitType type = WaitType.GameStart)
		{
			if (!waitTickets_.ContainsKey(type))
			{
				waitTickets_[type] = new List<WaitTicket>();
			}

			var waitTicket = new WaitTicket(type);
			waitTickets_[type].Add(waitTicket);
			return waitTicket;
		}

		public void CleanTicket(WaitType type)
		{
			if (waitTickets_.TryGetValue(type, out var tickets))
			{
				// Clearing the list makes the type count as complete at once.
				tickets.Clear();
			}
		}

		/// <summary>
		/// ゲームが開始できる状態まで待つ。
		/// </summary>
		public UniTask WaitForCompleted(WaitType type = WaitType.GameStart)
		{
			// WaitUntil checks the predicate again each frame until it holds, so tickets added
			// during the wait are waited for as well.
			return UniTask.WaitUntil(() => hasCompleteByWaitType(type));
		}

		public UniTask WaitForCompleted(params WaitType[] types)
		{
			List<UniTask> result = new List<UniTask>();
			foreach (var type in types)
			{
				result.Add(WaitForCompleted(type));
			}

			return UniTask.WhenAll(result);
		}

		// それらのステートが終わっているか
		bool hasCompleteByWaitType(WaitType type)
		{
			if (waitTickets_.ContainsKey(type))
			{
				for (var i = 0; i < waitTickets_[type].Count; i++)
				{
					var waitTicket = waitTickets_[type][i];
					if (!waitTicket.Completed)
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// [WaitType]のキーのList<WaitTicket>。
		/// CreateTicketで作成したWaitTicketを保持する
		/// </summary>
		Dictionary<WaitType, List<WaitTicket>> waitTickets_ = new Dictionary<WaitType, List<WaitTicket>>();
	}

	/// <summary>
	/// 完了を通知するためのチケット。
	/// WaitManagerで取得し、Completeで待機の完了を記録する。
	/// </summary>
	public class WaitTicket
	{
		public WaitTicket(WaitManager.WaitType type)
		{
			Type = type;
			CreatedAt = DateTime.Now;
		}

		public WaitManager.WaitType Type { get; private set; }
		public DateTime CreatedAt { get; private set; }

		/// <summary> 完了した時間 </summary>
		DateTime completedAt_ = new DateTime();
		public DateTime CompletedAt { get => completedAt_; private set => completedAt_ = value; }
		/// <summary>
		/// A default DateTime means not completed, so Completed becomes true at the first Complete
		/// call and stays true; later calls only update the time.
		/// </summary>
		public bool Completed => CompletedAt != new DateTime();

		public void Complete() => CompletedAt = DateTime.Now;
	}
}
