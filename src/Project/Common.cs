/*
 * Keeps one shared set of per-run game statistics and a ranking list, and turns them into scores
 * and UI text. The private constructor checks whether the platform is Android or iPhone, zeroes
 * the run counters and empties the ranking. DisplayIngame, called each frame, advances PlayTime,
 * which ComboCounting uses as its clock. The score methods derive their values from KillCount,
 * PlayTime and BonusScore. Restart, exit and start-up are passed on to Manager.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Project
{
	public class Common
	{

		private bool isPhone;
		public bool IsPhone { get{ return isPhone; } set { isPhone = value; } }

		private bool isVibrate;
		public bool IsVibrate { get{ return isVibrate; } set { isVibrate = value; } }
		
		/// <summary>
		/// The getter never returns null: it creates an empty list on first read, and again on the
		/// next read after the list is set to null.
		/// </summary>
		public List<RankData> RankingList 
		{
			get 
			{
				if( _RankingList == null ) 
				{
					_RankingList = new List<RankData> ();
				}
				return _RankingList; 
			}
			set { _RankingList = value; }
		}
		private List<RankData> _RankingList;

		private int _EnemyCount;
		private int _CurCreateCount;
		private float _PlayTime;
		private int _KillCount;
		private int _HighScore;
		private int _ComboCount;
		private int _BonusScore;
		private float _ComboTime;
		private string _Name;

		public int EnemyCount { get{ return _EnemyCount; } set { _EnemyCount = value; } }
		public int CurCreateCount { get{ return _CurCreateCount; } set { _CurCreateCount = value; } }
		public float PlayTime { get{ return _PlayTime; } set { _PlayTime = value; } }
		public int KillCount { get{ return _KillCount; } set { _KillCount = value; } }
		public int HighScore { get{ return _HighScore; } set { _HighScore = value; } }
		public int ComboCount { get{ return _ComboCount; } set { _ComboCount = value; } }
		public int BonusScore { get{ return _BonusScore; } set { _BonusScore = value; } }
		public float ComboTime { get{ return _ComboTime; } set { _ComboTime = value; } }
		/// <summary>
		/// Falls back to "Player" while no name has been set or after it is set to null.
		/// </summary>
		public string Name 
		{ 
			get 
			{ 
				if( _Name == null ) 
				{
					_Name = "Player";
				}
				return _Name; 
			} 
			set { _Name = value; } 
		}

		
		private static Common instance;
		
		/// <summary>
		/// Creates the instance on the first call and returns that same instance on every later
		/// call.
		/// </summary>
		public static Common GetInstance()
		{
			if( instance == null )
			{
				instance = new Common();
			}
			return instance;
		}
		
		private Common()
		{
			if ( (Application.platform == RuntimePlatform.Android) || (Application.platform == RuntimePlatform.IPhonePlayer) ) {
				IsPhone = true;
			}else {
				IsPhone = false;
			}
			InitData();
			InitRanking();
		}

		~Common()
		{


		}	

		/// <summary>
		/// Resets only the per-run counters. HighScore, Name, IsPhone and the ranking keep their
		/// values, so the high score survives ReStart.
		/// </summary>
		public void InitData()
		{
			EnemyCount = 0;
			CurCreateCount = 0;
			KillCount = 0;
			PlayTime = 0;
			ComboCount = 0;
			ComboTime = 0;
			BonusScore = 0;
		}
		
		//  Init
		public bool Initialization()
		{
			bool bRet = false;
			if( Manager.GetInstance().Initialization() ) {
				bRet = true;
			}
			return bRet;
		}
		
		public void ApplicationExit()
		{
			// Saves before quitting so the data is written before the application closes.
			Manager.GetInstance().DataManager.Save();
			Application.Quit();
		}
		
		public void ReStart()
		{
			InitData();
			Manager.GetInstance().GameManager.ReStart();
		}

		/// <summary>
		/// A null delegate leaves that button's existing listeners in place, while a non-null one
		/// replaces all of them. The window is activated first because GameObject.Find only locates
		/// active objects.
		/// </summary>
		public void TBWindowShow(string YbtnText, MyDelegate yFunc, string NbtnText, MyDelegate Nfunc)
		{
			GameObject.Find( "UI" ).transform.FindChild( "TBWindow" ).gameObject.SetActive( true );
			GameObject window = GameObject.Find( "TBWindow" );
			Transform btn = window.transform.FindChild( "YesButton" );
			UnityEngine.UI.Button yBtn = btn.GetComponent<UnityEngine.UI.Button>();
			
			if (yFunc != null) {
				yBtn.onClick.RemoveAllListeners();
				yBtn.onClick.AddListener (() => { yFunc (); });
			}
			
			btn = window.transform.FindChild( "NoButton" );
			UnityEngine.UI.Button nBtn = btn.GetComponent<UnityEngine.UI.Button>();
			if (Nfunc != null) {
				nBtn.onClick.RemoveAllListeners();
				nBtn.onClick.AddListener (() => { Nfunc (); });
			}

			// The score fields are filled only when the game state is None. The current score is
			// shown before HighScore is raised to match it.
			if( Manager.GetInstance().GameManager.GameState.Equals( gameState.None ) )
			{
				btn = window.transform.FindChild( "Msg5" );
				UnityEngine.UI.Text txt5 = btn.GetComponent<UnityEngine.UI.Text>();
				txt5.text = "" + GetNowScore();
				if( GetNowScore() > HighScore )
				{
					HighScore = GetNowScore();
				}

				btn = window.transform.FindChild( "Msg2" );
				UnityEngine.UI.Text txt2 = btn.GetComponent<UnityEngine.UI.Text>();
				txt2.text = "" + GetTimeScore();

				btn = window.transform.FindChild( "Msg3" );
				UnityEngine.UI.Text txt3 = btn.GetComponent<UnityEngine.UI.Text>();
				txt3.text = "" + GetKillScore();

				btn = window.transform.FindChild( "Msg4" );
				UnityEngine.UI.Text txt4 = btn.GetComponent<UnityEngine.UI.Text>();
				txt4.text = "" + BonusScore;
			}

			WindowEnabler( "TBWindow", true );
		}

		public void WindowEnabler( string name, bool enable )
		{
			GameObject.Find( "UI" ).transform.FindChild( name ).gameObject.SetActive( enable );
		}

		public void DisplayIngame()
		{
			GameObject ingame = GameObject.Find( "Ingame" );
			Transform t_playtime = ingame.transform.FindChild( "PlayTime" );
			// PlayTime grows by the frame time on each call, so it must be called once per frame.
			// The display truncates it, so 12.7 seconds shows as 12.
			PlayTime += UnityEngine.Time.deltaTime;
			UnityEngine.UI.Text txt_playtime = t_playtime.GetComponent<UnityEngine.UI.Text>();
			txt_playtime.text = "" + (int)PlayTime;

			t_playtime = ingame.transform.FindChild( "Kill" );
			txt_playtime = t_playtime.GetComponent<UnityEngine.UI.Text>();
			txt_playtime.text = "" + KillCount;
		}

		public void DisplayInit()
		{
			GameObject ingame = GameObject.Find( "Ingame" );
			Transform t_playtime = ingame.transform.FindChild( "PlayTime" );
			UnityEngine.UI.Text txt_playtime = t_playtime.GetComponent<UnityEngine.UI.Text>();
			txt_playtime.text = "" + 0;
			
			t_playtime = ingame.transform.FindChild( "Kill" );
			txt_playtime = t_playtime.GetComponent<UnityEngine.UI.Text>();
			txt_playtime.text = "" + 0;
		}

		public void InitComboCount()
		{
			ComboCount = 0;
			ComboTime = 0;
		}

		/// <summary>
		/// Example with ComboTimeLimit 2: a kill at 10s starts a chain (ComboTime 10, count 1). A
		/// kill at 11.5s is within the limit, so the count becomes 2, the bonus rises by 5 and
		/// ComboTime becomes 11.5. A kill at 14s is 2.5s after the last one, so the chain resets to
		/// 0 and that kill does not start a new chain. During fever, calls do nothing.
		/// </summary>
		public void ComboCounting()
		{
			if (Manager.GetInstance ().CharacterManager.Fever) {
				return;
			}
			float curTime = PlayTime;
			if ( ComboTime > 0 ) {
				if( curTime - ComboTime < Manager.GetInstance().GameManager.ComboTimeLimit )
				{
					ComboCount++;
					BonusScore += 5;
					ComboTime = curTime;
					// Reaching MaxComboCount starts fever, and later calls return early while it
					// lasts.
					if( ComboCount >= Manager.GetInstance().GameManager.MaxComboCount )
					{
						Manager.GetInstance().CharacterManager.StartFeverTime();
					}
				}else {
					InitComboCount ();
				}
			}else {
				ComboTime = curTime;
				ComboCount = 1;
			}
		}

		/// <summary>
		/// Example: 3 kills, 12.7s of play and a 10 bonus give 15 + 60 + 10 = 85.
		/// </summary>
		public int GetNowScore()
		{
			return GetKillScore() + GetTimeScore() + BonusScore;
		}

		public int GetKillScore()
		{
			return KillCount * 5;
		}
		
		public int GetTimeScore()
		{
			return (int)(PlayTime) * 5;
		}

		/// <summary>
		/// The GameObject of each non-null entry is destroyed before that entry is removed from the
		/// front of the list.
		/// </summary>
		public void InitRanking()
		{
			if( RankingList.Count > 0 )
			{
				while( RankingList.Count > 0 )
				{
					RankData rankData = RankingList[0];
					if( rankData != null )
					{
						GameObject.Destroy( rankData._GO );
					}
					RankingList.RemoveAt( 0 );
				}
			}
			RankingList.Clear();
		}

		/// <summary>
		/// Appends at the end, without sorting by score or checking for duplicate names.
		/// </summary>
		public bool InsertRank( string name, int score )
		{
			bool bRet = false;
				RankData rankData = new RankData();
				if( rankData != null )
				{
					rankData._Name = name;
					rankData._Score = score;
					RankingList.Add( rankData );
					bRet = true;
				}
			return bRet;
		}
	}
}
