using System;
using System.Collections.Generic;
using UnityEngine;
namespace SlotCore
{
	public abstract class RiskBaseController : IRiskGame
	{
		protected RiskGame _type;
		protected string _NameBaseGame;
		protected bool loadResources;
		protected SlotView _slotView;
		protected Transform parentView;

        #region Implementation of RiskGameInterface

	    public int WinValue { get; set; }
		/// <summary>
		/// Показать риск ивент
		/// </summary>
		public virtual void Show(RiskData data, Action<RiskResponseData> closeView)
		{
			
		}

		public virtual void Close()
		{
			
		}
		
		/// <summary>
		/// list[0] must be the SlotView; without it the error is logged and parentView stays unset.
		/// </summary>
		public virtual void Initialization(RiskGame type,string NameBaseGame,params object[] list)
		{
			_type = type;
			_NameBaseGame = NameBaseGame;
			if(list.Length < 1 || (list[0] as SlotView) == null)
			{
				Debug.LogError("[RiskBaseController] Not found SlotView");
				return;
			}
			_slotView = list[0] as SlotView;
			
			parentView = _slotView.parentRiskView;
		}

		public virtual void DisposeController() { }
        #endregion
        
		
		
		
		/// <summary>
		/// Walks the items adding up their chances and returns the index of the first item whose
		/// running total exceeds the roll; Range(0, 100) with int arguments gives 0 to 99. If the
		/// chances add up to less than the roll, it returns 0.
		/// </summary>
		protected int GetPrize(List<ChanceItem<int>> chances)
		{
			int roll =  UnityEngine.Random.Range(0, 100);
			
			int keyChance = 0;
			int key = 0;  
			foreach (var item in chances)
			{
				keyChance += item.Chance;
				if (roll < keyChance)
				{
					return key;
				}
				key++;
			}

			return 0;
		}

		protected T GetView<T>()
		{
			// Requires an object named "RISKGAME" in the scene. A view closed by an earlier game is
			// inactive and is found all the same.
			return GameObject.Find("RISKGAME").GetComponentInChildren<T>(true);
		}
		
		
		public virtual void OnDestroy()	{ }

	}
}
