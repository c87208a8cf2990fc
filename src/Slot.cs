/*
 * Runs one slot machine scene, from loading its tables to playing spins and their win events. Init
 * loads a SlotResource by id, downloads the pay-out, supplied and level tables, and lets
 * LoadTables fill any that are still missing from the resource copies. It then sets up symbols,
 * reels and win display and picks a pay-out table. A spin starts in DoInput, which charges the bet
 * and runs BeginSlotMachine; that coroutine spins the reels (DoStart), loops win checks and mode
 * events (DoWin), and plays level-up and double-up (DoEnd). While IsAutoSpin stays true it respins
 * through DoInput, and IsPlayingSlotMachine stops spins from overlapping.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using Gokit;
using GoKit;
using DG.Tweening;
using UnityEngine.SceneManagement;



public partial class Slot : Singleton<Slot>
{
    /// <summary>
    /// Assigned in Init from Resources.Load; every setting and fallback table in LoadTables is read
    /// from it.
    /// </summary>
    SlotResource    m_resources                       = null;
	/// <summary>
	/// Rebuilt from the resource on every LoadTables call; no download path feeds it.
	/// </summary>
	PayLinesTables	m_payline_table                   = null;	
    /// <summary>
    /// The active pay-out table, always one of the easy or hard tables; payout_table and GetPayOut
    /// read it, and only SetPayOutTable changes it.
    /// </summary>
    PayOutTables    m_payout_table_select             = null;
    /// <summary>
    /// May first be set by a finished download; LoadTables loads the resource copy only while this
    /// is still null, so a downloaded table takes precedence.
    /// </summary>
    public PayOutTables    m_payout_table_easy		  = null;
    public PayOutTables    m_payout_table_hard		  = null;
    /// <summary>
    /// Same rule as the pay-out tables: a successful download is kept, and LoadTables loads the
    /// resource copy only when this is null.
    /// </summary>
    SuppliedTables  m_supplied_table                  = null;
	GenericSymbols	m_genericSymbol                   = null;
	ReelManager		m_reel_manager                    = null;
	SlotWin			slotWin                           { get; set; }
    public bool     IsAutoSpin                        { get; protected set; }
    public bool     IsReadyToSlotMachine              { get; protected set; }
    public bool     IsPlayingSlotMachine              { get; protected set; }
    EventBonusGame          eventBonusGame            = null;
    public EventFreeSpinMode       eventFreeSpinMode  { get; protected set; }
    SkillChangeVertical     skillChangeVertical       = null;
    SkillChangeRandom       skillChangeRandom         = null;
    EventFreezingSymbol     eventFreezingSymbol       = null;
    string                  m_curSlotName             = string.Empty;
    /// <summary>
    /// Cleared by the debug table selectors so that, in dev mode, ChangePayOutTable keeps the table
    /// chosen by hand.
    /// </summary>
    bool                    m_bChangeTable            = true;
    /// <summary>
    /// Position in the supplied table's key order, advanced by GetNextSuppliedKey and wrapped back
    /// to 0 when it runs past the end.
    /// </summary>
    public static int       g_iCurSuppliedKey         = 0;



    #region STATIC

    /// <summary>
    /// These accessors use Instance and its fields without null checks, so they work only after
    /// Init has assigned the tables, symbols and reel manager.
    /// </summary>
    public static SlotResource resources                                        { get { return Instance.m_resources; } }
    public static Dictionary<int, PayLinesTables>  payline_table                { get { return Instance.m_payline_table.Instance; } }
    public static Dictionary<string, PayOutTables>  payout_table                { get { return Instance.m_payout_table_select.Instance; } }
    public static GenericSymbols genericSymbol                                  { get { return Instance.m_genericSymbol; } }
    public static ReelManager Reel                                              { get { return Instance.m_reel_manager; } }
    
    public static int total_payline_count
    {
        get
        {
            if (Instance == null || Instance.m_payline_table == null)
            {
                Debug.LogError("[ERROR] total_payline_count Instance is null");
                return 0;
            }
            // Gives 0 and logs when the singleton or pay-line table is missing. Otherwise the
            // count is capped, so a table with 60 lines reports 50.
            int count = Instance.m_payline_table.Instance.Count;
            
            if( count > 50 ) count = 50;
            
            return count;
        }
    }

    /// <summary>
    /// LINE 별 출현 심볼 인덱스
    /// FreeSpin모드일때만
    /// </summary>
    public static List<int> GetSupplieds(int index)
    {
        // A key missing from the table gives null, which DoTutorial passes on unchanged as its
        // list of forced symbols.
        if (Instance.m_supplied_table.Instance.ContainsKey(index))
        {
            return Instance.m_supplied_table.Instance[index].Supplieds;
        }
        return null;
    }
    /// <summary>
    /// 다음 출현 Line 번호
    /// </summary>
    public static int GetNextSuppliedKey()
    {        
        // An empty table gives -1; GetSupplieds(-1) then gives null unless the table happens to
        // contain that key.
        if (Instance.m_supplied_table.Instance.Keys.Count == 0)
        {
            return -1;
        }

        // The counter is reset when it is out of range. With 3 keys and the counter at 2, the call
        // returns the third key and leaves 3; the next call resets to 0 and returns the first key.
        if (g_iCurSuppliedKey < 0 || g_iCurSuppliedKey >= Instance.m_supplied_table.Instance.Keys.Count)
        {
            g_iCurSuppliedKey = 0;
        }

        // Keys are copied to an array on each call, so the order is the dictionary's enumeration
        // order.
        return Instance.m_supplied_table.Instance.Keys.ToArray()[g_iCurSuppliedKey++];
    }

    /// <summary>
    /// 페이업 금액 반환
    /// </summary>
    public static int GetPayOut(string id, int index)
    {
        // Looks up the currently selected table by id. A missing id gives 0; an index outside the
        // pays list logs and also gives 0.
        if (!payout_table.ContainsKey(id))
        {            
            return 0;
        }

        PayOutTables payTable = payout_table[id];
        if (payTable != null)
        {            
            if (index >= 0 && index < payTable.pays.Count)
            {
                return payTable.pays[index];
            }
            else
            {
                Debug.LogError("Out of Index:" + id + "->" + index);
            }
        }        
        return 0;
    }
    /// <summary>
    /// 심볼 결과 반환
    /// </summary>
    public static List<Symbol> ResultSymbolList(int x)
    {
        var psymbols = new List<Symbol>();

        // A missing reel gives null rather than an empty list; otherwise only symbols flagged
        // IsResultSymbol are kept, in the reel's line order.
        var reel = Instance.m_reel_manager.GetReel(x);
        if (reel == null)
        {
            Debug.LogErrorFormat("Not Find GetReel - {0}", x);
            return null;
        }

        for (int i = 0; i < reel.SymbolCount; i++)
        {
            var s = reel.GetLineToSymbol(i);
            if (s != null && s.IsResultSymbol)
            {
                psymbols.Add(s);
            }
        }
        return psymbols;
    }

    
    

    /// <summary>
    /// 해당 스킬을 가지고 있는 심볼만 반환
    /// </summary>
    /// <param name="skill"></param>
    /// <returns></returns>
    public static List<Symbol> ResultSymbolSkillList( SymbolInfo.SKILL skill )
    {
        // Returns null instead of an empty list, so EventPrevWin can assign the result and test it
        // against null in one condition.
        var list = ResultSymbolListAll().FindAll(s => s.GetSymbolSkill == skill);

        if( list.Count == 0 ) return null;

        return list;
    }

    public static List<Symbol> ResultSymbolTypeList(SymbolInfo.TYPE type)
    {
        var list = ResultSymbolListAll().FindAll(s => s.GetSymbolType == type);

        if (list.Count == 0) return null;

        return list;
    }

    /// <summary>
    /// 심볼 결과 반환
    /// </summary>
    public static List<Symbol> ResultSymbolListAll()
    {
        var psymbols = new List<Symbol>();
        for (int y = 0; y < Instance.m_reel_manager.Reels.Count; y++)
        {
            var reel = Instance.m_reel_manager.Reels[y];
            for (int i = 0; i < reel.SymbolCount; i++)
            {
                var s = reel.GetLineToSymbol(i);
                if (s != null && s.IsResultSymbol)
                {
                    psymbols.Add(s);
                }
            }
        }
        return psymbols;
    }
    public static void DestroySymbol( Symbol symbol  , bool bEffect = false )
    {
        // With bEffect, spawns effect 1 at the symbol's position and plays the sound only if the
        // audio singleton exists; the removal itself goes through the reel at symbol.LINE_X.
        if (bEffect)
        {
            FXManagerWorld.Instance.CreateFx(1, symbol._transform.position, 1f, 0f);

            if (Gokit.Singleton<iAudio>.Instance != null)
                AudioController.Play("skill_electric_end");
        }
        Reel.GetReel(symbol.LINE_X).DestroySymbol(symbol);
    }
    public static Symbol FindPaySymbol(PayLineIndex index)
    {
        // The index's x picks the reel and y is handed to that reel's FindPaySymbol; an unknown
        // reel is not checked here.
        var reel = Instance.m_reel_manager.GetReel(index.x);
        return reel.FindPaySymbol(index.y);
    }
    public static Symbol FindPayLinkSymbol(int x, int y)
    {
        var reel = Instance.m_reel_manager.GetReel(x);
        return reel.FindPayLinkSymbol(y);
    }
    public static Symbol ChangeSymbol(Symbol target , SymbolInfo.SymbolName symbolName , bool bEffect )
    {
        // Delegates the swap to the reel that holds the target, chosen by target.LINE_X.
        var reel = Reel.GetReel(target.LINE_X);
        if (reel == null) Debug.LogErrorFormat("GetReel null {0}", target.LINE_Y);
        return reel.ChangeSymbol(target, symbolName, bEffect);
    }
    #endregion


    bool LoadTables()
    {
        // Copies the resource's mode, music and speed settings into SlotDefine, then sets up the
        // frame and loads the tables. It returns false at the first failure, and Init then shows
        // an error and goes back to the menu.
        SlotDefine.Instance.m_gameMode           = m_resources.m_GameMode;
        SlotDefine.Instance.m_stBGM_AutoSpin     = m_resources.m_stBGM_AutoSpin;
        SlotDefine.Instance.m_stBGM_FreeSpin     = m_resources.m_stBGM_FreeSpin;
        SlotDefine.Instance.m_stSFX_FreeSpin     = m_resources.m_stSFX_FreeSpin;

        SlotDefine.Instance.SPIN_SPEED           = m_resources.Spin_Speed;
        SlotDefine.Instance.FREESPIN_SPEED       = m_resources.Free_Speed;
        SlotDefine.Instance.DelaySpinTime        = m_resources.DelaySpinTime;
        SlotDefine.Instance.UsingTutorialMode    = m_resources.UsingTutorialMode;
        SlotDefine.Instance.UsingFreeSpinMode    = m_resources.UsingFreeSpinMode;
       

        UI_SlotFrame.Instance.Init(m_resources.m_prefabReelBox,
                                   m_resources.m_prefabSlotBG_Thema);

        // 회전 방향 설정
        for (int i = 0; i < m_resources.m_Dirs.Length ;++i )
        {
            // Boxes that are missing for a direction index come back null and are skipped, so
            // extra direction entries do no harm.
            var box = UI_SlotFrame.BOX(i);
            if( box != null )
            {
                box.m_moveDir = m_resources.m_Dirs[i];
            }
        }



        // 페이라인
        m_payline_table = new PayLinesTables();		
		if ( m_payline_table.Load(resources.m_PayLinesTable) == false)
        {
            Debug.LogError("Failed Load m_PayLinesTable");
            return false;
        }
        
        
        // A resource table is loaded only when no download filled the slot and the asset exists.
        // It gets the bare asset name as its id, while a downloaded table's id carries the "test@"
        // or "live@" prefix.
        if( m_payout_table_easy == null && resources.PayOutTable_First != null )
        {
            m_payout_table_easy = new PayOutTables();
            if (m_payout_table_easy.Load(resources.PayOutTable_First) == false)
            {
                Debug.LogError("Faild Load PayOutTable_First");
                return false;
            }

            m_payout_table_easy.table_id = resources.PayOutTable_First.name;
        }
        if (m_payout_table_hard == null && resources.PayOutTable_Second != null)
        {
            m_payout_table_hard = new PayOutTables();
            if (m_payout_table_hard.Load(resources.PayOutTable_Second) == false)
            {
                Debug.LogError("Faild Load PayOutTable_Second");
                return false;
            }
            m_payout_table_hard.table_id = resources.PayOutTable_Second.name;
        }
        if (m_supplied_table == null)
        {            
            // 심볼 테이블
            m_supplied_table = new SuppliedTables();
            if (m_supplied_table.Load(resources.m_SuppliedTable) == false)
            {
                Debug.LogError("Failed Load m_SuppliedTable");
                return false;
            }
        }


        // 레벨 테이블
        if (LevelManager.Instance.LoadTable(resources) == false)
        {
            Debug.LogError("Failed LoadTable");
            return false;
        }


        return true;
    }
    public void Debug_Select_FirstTable()
    {
        // Clearing the flag makes ChangePayOutTable return early in dev mode, so this manual
        // choice stays until the flag is set again.
        m_bChangeTable = false;
        SetPayOutTable(m_payout_table_easy);
    }
    public void Debug_Select_SecontTable()
    {
        m_bChangeTable = false;
        SetPayOutTable(m_payout_table_hard);
    }    
    public string CurPayTableName()
    {
        if (m_payout_table_select == null ) return string.Empty;
        return m_payout_table_select.table_id;
    }
    bool SetPayOutTable(PayOutTables table )
    {
        // A null table logs and leaves the current selection as it was.
        if (table == null)
        {
            Debug.LogError("Faild Table");
            return false;
        }

        // Returns true only when the selection actually changes; choosing the same table again
        // skips the frequency reload.
        if (m_payout_table_select != table)
        {
            m_payout_table_select = table;
            // The assignment must come first, because ReloadFrequency is given payout_table, which
            // reads the new selection.
            m_genericSymbol.ReloadFrequency(payout_table);
            return true;
        }
        return false;
    }
    /// <summary>
    /// 페이테이블 결정하기
    /// </summary>
    public void ChangePayOutTable()
    {
        // In dev mode, after a manual debug choice, the table is not changed.
        if (main.UsingDevMode && m_bChangeTable == false) return;

        PayOutTables table = m_payout_table_easy;
        
        if( LevelManager.Instance.IsMaxLevel)
        {
            // Random.Range with int bounds excludes the upper bound, so it yields 0 to 4 and the
            // hard table is picked 1 time in 5 at max level.
            if (UnityEngine.Random.Range(0, 5) == 0) // 1/5 확률
            {
                table = m_payout_table_hard;
            }
        }
        else
        {                        
            // Below max level, the current level row's pay value "b" (any case) picks the hard
            // table; any other value, or no row, keeps the easy table.
            if ( LevelManager.cur_level_table != null && LevelManager.cur_level_table.pay.ToLower().Equals("b"))
            {
                table = m_payout_table_hard;
            }
        }
        SetPayOutTable(table);
        // The id is reported and shown even when SetPayOutTable returned false because this table
        // was already selected.
        EasyADS.AnalyticsInitGame(m_curSlotName, table.table_id);
        UI_LabelInfo.Instance.SetLabelInfo_Release(table.table_id);
    }
    void OnDestroy()
    {
        // Calls the same double-up cash-out that trySpin uses when credits run short, whenever the
        // double-up UI still exists as this object is destroyed.
        if ( UI_DoubleUpMode.Instance != null) UI_DoubleUpMode.Instance.DoCashOutNow();
    }


    void CompleteDownloadPayOutTable(string fileName , string text)
    {
        // Empty text or a table that fails to parse leaves the current easy and hard tables
        // untouched.
        if (string.IsNullOrEmpty(text)) return;


        PayOutTables table = new PayOutTables();
        if (table.Load(text) == false) return;
        table.table_id = fileName;

        // The file name decides the table: names with "_A" become easy, and names with "_B" become
        // hard. The prefix added in DownloadTable is part of the id.
        if(table.table_id.Contains("_A") )         
        {
            m_payout_table_easy = table;            
        }
        else if( table.table_id.Contains("_B") )        
        {
            m_payout_table_hard = table;
        }
    }
    void CompleteDownloadSuppliedTable(string fileName, string text)
    {
        // An empty download leaves m_supplied_table as it is, which is null on first load, so
        // LoadTables then loads the resource copy.
        if (string.IsNullOrEmpty(text)) return;

        m_supplied_table = new SuppliedTables();
        // A table that fails to load is dropped, so LoadTables falls back to the resource copy.
        if (m_supplied_table.Load(text) == false)
        {
            Debug.LogError("Failed Load m_SuppliedTable");
            m_supplied_table = null;
        }
    }

    void CompleteDownloadLevelTable(string fileName, string text)
    {
        // The level table is built straight from the text; LoadTables later calls
        // LevelManager.LoadTable with the resource.
        if (string.IsNullOrEmpty(text)) return;

        LevelManager.Instance.CreateTable(text);
    }
    System.Collections.IEnumerator DownloadTable( string fileName , Action<string /* fileName */, string /* text */> callback )
    {
        // Builds the URL as TableUrl + "test/" or "live/" + name + ".txt" and prefixes the name
        // handed to the callback. For example, name "X" in live mode fetches TableUrl +
        // "live/X.txt" and calls back with "live@X".
        string s3_url = main.TableUrl;
        if (main.UsingDevMode)
        {
            s3_url = s3_url + "test/" + fileName + ".txt";
            fileName = "test@" + fileName;
        }
        else
        {
            s3_url = s3_url + "live/" + fileName + ".txt";
            fileName = "live@" + fileName;
        }


        Debug.Log("DownloadTable - " + s3_url);
        WWW www = new WWW(s3_url);        
        // The 5-second limit uses Time.time, which is scaled game time, checked once per frame
        // while the request runs.
        float timeOut = Time.time + 5f;
        bool bTimeOutError = false;
        while (!www.isDone)
        {
            // TimeOut
            if (Time.time > timeOut)
            {
                bTimeOutError = true;
                break;
            }

            yield return null;
        }

        // On a timeout or error the callback is skipped, so the table keeps its earlier value and
        // LoadTables falls back to the resource.
        if (bTimeOutError)
        {
            Debug.LogError("TimeOut");
            www.Dispose();
            yield break;
        }

        if (www.error != null)
        {
            Debug.LogError("Download Failed:" + www.error);
            www.Dispose();
            yield break;
        }

        // The text is read and handed on before Dispose; the request is disposed on every exit
        // path.
        if (callback != null) callback.Invoke(fileName, www.text);
        Debug.LogWarning("Download Completed:" + s3_url);
        www.Dispose();
    }
    

    void Awake()
    {
        // The free-spin and bonus components are looked up on this GameObject, so eventBonusGame
        // can be null (DoBonusGame checks for that). The other three components are added new on
        // each Awake.
        eventFreeSpinMode  = GetComponent<EventFreeSpinMode>();
        eventBonusGame     = GetComponent<EventBonusGame>();
        skillChangeVertical = gameObject.AddComponent<SkillChangeVertical>();
        skillChangeRandom   = gameObject.AddComponent<SkillChangeRandom>();
        eventFreezingSymbol = gameObject.AddComponent<EventFreezingSymbol>();
    }



    public System.Collections.IEnumerator Init( string id )
    {
        // Resets the spin flags first, so IsReadyToSlotMachine stays false on every early exit
        // below.
        m_curSlotName           = id;
        //사운드 및 환경 정보 설정
        main.SetEnvironment();        
        IsAutoSpin              = false;
        IsReadyToSlotMachine    = false;
        IsPlayingSlotMachine    = false;        
        
        // 리소스 로드~
        if ((m_resources = Resources.Load<SlotResource>(id)) == false)
        {
            Debug.LogErrorFormat("Faild Load SlotResource {0}", id);
            SingletonLauncher<GoKit.GoMessageBoxNGUI>.Instance.Open(GoKit.GoMessageBoxNGUI.ButtonType.OK, "Oops! [Error:887]", result =>
            {
                if ( Gokit.Singleton<GoScene>.Instance != null )
                    Gokit.Singleton<GoScene>.Instance.gotoScene(SceneList.menu);
            });
            yield break;
        }

        // The four downloads run one after another, each waiting up to 5 seconds, and all of them
        // finish before LoadTables chooses between downloaded and resource tables.
        GoKit.GoWaitingNGUI.BeginLoading();
        // 테이블 로드
        yield return DownloadTable( m_resources.PayOutTable_First.name , CompleteDownloadPayOutTable);        
        yield return DownloadTable(m_resources.PayOutTable_Second.name , CompleteDownloadPayOutTable);
        yield return DownloadTable(m_resources.m_SuppliedTable.name, CompleteDownloadSuppliedTable);
        yield return DownloadTable(m_resources.m_LevelTable.name, CompleteDownloadLevelTable);
        GoKit.GoWaitingNGUI.EndLoading();
        
        if (LoadTables() == false)
        {
            Debug.LogError("Faild LoadTable");
            SingletonLauncher<GoKit.GoMessageBoxNGUI>.Instance.Open(GoKit.GoMessageBoxNGUI.ButtonType.OK, "Oops! [Error:888]", result =>
            {
                if (Gokit.Singleton<GoScene>.Instance != null)
                    Gokit.Singleton<GoScene>.Instance.gotoScene(SceneList.menu);
            });
            yield break;
        }        
        // 심볼 풀 만들기
        m_genericSymbol         = GetComponentInChildren<GenericSymbols>();		
		// GenericSymbols must be initialised before ChangePayOutTable, since SetPayOutTable
		// reloads its frequencies.
		m_genericSymbol.Init(id);

        //페이테이블을 교체한다.
        ChangePayOutTable();

        // 릴생성 및 준비
        m_reel_manager          = GetComponentInChildren<ReelManager>();		
		// The reel manager is set up after the pay-out table has been chosen and the symbol
		// frequencies reloaded.
		m_reel_manager.Init();

		slotWin                 = GetComponent<SlotWin>();
		slotWin.Init(resources.m_prefabWinBox);
        // 카메라 초기화
        if ( PlayCameraCtrl.Instance != null)
            PlayCameraCtrl.Instance.Init(resources.m_frameBGColor);



        // Outside dev mode every Init switches the bet to the maximum.
        if ( main.UsingDevMode == false )
        {
            Debug.LogWarning("[LOG] Change Max Betting");            
            LevelManager.Instance.OnButton_MaxBet();
        }

        // Ready is set only once tables, symbols, reels, win display and camera are all set up.
        IsReadyToSlotMachine    = true;
        eventFreeSpinMode.ChangeNormalMode();

        if ( LevelManager.Instance != null  )
            StartCoroutine(LevelManager.Instance.DoLikeUs());

        // The debug label shows total spins, free-spin mode count and remaining tutorial count,
        // read from the save data.
        string debugText = string.Format("Round {0}/{1}/{2}",
            JsonTable_SavePath<SaveSlotTable>.Instance.TotalSpinCount,
            JsonTable_SavePath<SaveSlotTable>.Instance.TotalFreeSpinModeCount,            
            JsonTable_SavePath<SaveSlotTable>.Instance.RemainTutorialCount);

        UI_LabelInfo.Instance.SetLabelInfo_Debug(debugText);        
    }
    /// <summary>
    /// 동전을 소모해본다. True - Success
    /// </summary>
    bool trySpin()
    {
        // Returns false when no save data exists, which DoInput treats like a failed payment.
        if (JsonTable_SavePath<SaveSlotTable>.Instance == null )
        {
            Debug.LogError("Not Find SaveSlotTable");
            return false;
        }

        
        // A failed first charge triggers a double-up cash-out, which can change the balance, and
        // the charge is then tried once more; that second result is final.
        if (JsonTable_SavePath<SaveSlotTable>.Instance.DecreaseCredits(LevelManager.Instance.totalBet))
        {            
            return true;
        }
        else
        {         
            if (UI_DoubleUpMode.Instance != null) UI_DoubleUpMode.Instance.DoCashOutNow();
            
            // 마지막 동전으로 스핀굴릴경우 정산되기 때문에 재차 소모를 해줘야한다
            return JsonTable_SavePath<SaveSlotTable>.Instance.DecreaseCredits(LevelManager.Instance.totalBet);
        }        
    }
    

    /// <summary>
    /// 튜토리얼 모드 장착
    /// Supplied Table에서 특정 line 에 특정 심볼만 나오게 하는 코드
    /// </summary>
    /// <param name="suppliedID"></param>
    /// <returns></returns>
    List<int> DoTutorial( int suppliedID )
    {
        // During free spins no symbols are forced, so null is returned and the tutorial counter is
        // not touched.
        if (eventFreeSpinMode.IsFreeSpinMode)
        {            
            return null;
        }
        List<int> supplieds = null;
        // 더블업에서 발생한 심볼 (스킬 모드 활성화)
        if (suppliedID >= 0)
        {
            supplieds = GetSupplieds(suppliedID);
        }
        else if (SlotDefine.Instance.UsingTutorialMode)
        {
            // Each call counts one spin down. When the count reaches 0 it is reset and the next
            // supplied key in rotation is used; with a count of 3, the third call forces symbols.
            JsonTable_SavePath<SaveSlotTable>.Instance.RemainTutorialCount--;
            if (JsonTable_SavePath<SaveSlotTable>.Instance.RemainTutorialCount <= 0)
            {
                JsonTable_SavePath<SaveSlotTable>.Instance.ResetRemainTutorialCount();
                int key = GetNextSuppliedKey();
                supplieds = GetSupplieds(key);
                Debug.LogWarningFormat("DoTutorial - {0}", key);
            }
        }

        return supplieds;
    }

    /// <summary>
    /// 버튼 상태 값 설정
    /// </summary>
    public void UpdateButtons(bool bFreeSpinMode,bool bAutoSpin )
    {
        // Free-spin state takes priority over auto spin when picking the button state.
        if (bFreeSpinMode)
        {
            UI_Button_Spin.Instance.SetButtonState(UI_Button_Spin.Button_State.free);
        }
        else
        {
            if (bAutoSpin)
            {
                UI_Button_Spin.Instance.SetButtonState(UI_Button_Spin.Button_State.auto);
            }
            else
            {
                UI_Button_Spin.Instance.SetButtonState(UI_Button_Spin.Button_State.stop);
            }
        }
    }
     
	/// <summary>
    /// 특정 조건에 도달하여 해금되는 게임 타입 변경
    /// </summary>
    System.Collections.IEnumerator UnlockGame()
    {
        // 특정 모드 해금 체크 - not DebugFastMode
        if ( SlotDefine.DebugFastMode == false && 
            SlotDefine.DebugNoneStop == false &&
            StageTable.IsOpenNewGame(
                    JsonTable_SavePath<SaveSlotTable>.Instance.CurLevel) &&
            Gokit.Singleton<GoScene>.Instance != null )
        {            
            // Auto spin is stopped so BeginSlotMachine does not respin behind the menu, then the
            // coroutine waits while the message box stays open.
            IsAutoSpin = false;
            // 메뉴로 돌아가기
            main.openLevel();
            // 메시지 박스가 열려있는동안 백그라운드 대기
            while ( GoMessageBoxNGUI.IsOpenMessageBox() )
            {
                yield return new WaitForEndOfFrame();
            }
        }
    }
    /// <summary>
    /// 오토스핀 BGM
    /// </summary>
    void BeginBGM( bool bAutoSpin )
    {
        // Changes music only for auto spins. Manual spins leave the music as it is, and a track
        // that is already playing is not restarted.
        if (null == Gokit.Singleton<iAudio>.Instance ) return;

        // BGM
        string autoBGM = SlotDefine.Instance.m_stBGM_AutoSpin;
        string freeBGM = SlotDefine.Instance.m_stBGM_FreeSpin;

        if( bAutoSpin)
        {
            // Free-spin mode plays its own track instead of the auto-spin track; an empty name
            // means no change.
            if( eventFreeSpinMode.IsFreeSpinMode )
            {
                if( string.IsNullOrEmpty(freeBGM)==false && AudioController.IsPlaying(freeBGM) == false )
                {
                    AudioController.StopMusic();
                    AudioController.PlayMusic(freeBGM);
                }
            }
            else
            {
                if (string.IsNullOrEmpty(autoBGM) == false && AudioController.IsPlaying(autoBGM) == false)
                {
                    AudioController.StopMusic();
                    AudioController.PlayMusic(autoBGM);
                }
            }
        }
    }
    /// <summary>
    /// 오토스핀 BGM 종료
    /// </summary>
    void EndBGM()
    {
        // Runs in DoEnd, after DoWin may have changed IsAutoSpin or the free-spin state, so it
        // stops only the tracks that no longer fit.
        if (null == Gokit.Singleton<iAudio>.Instance) return;


        string autoBGM = SlotDefine.Instance.m_stBGM_AutoSpin;
        string freeBGM = SlotDefine.Instance.m_stBGM_FreeSpin;


        if( string.IsNullOrEmpty(autoBGM)==false)
        {
            if (AudioController.IsPlaying(autoBGM))
            {          
                // The auto track stops when auto spin has ended or when free-spin mode has taken
                // over the music.
                if( IsAutoSpin == false || eventFreeSpinMode.IsFreeSpinMode )
                {
                    AudioController.Stop(autoBGM);
                }
            }
        }  
        if ( string.IsNullOrEmpty(freeBGM) == false )
        {
            if (AudioController.IsPlaying(freeBGM))
            {
                if( eventFreeSpinMode.IsFreeSpinMode == false)
                {
                    AudioController.Stop(freeBGM);
                }
            }
        }
    }



    System.Collections.IEnumerator DoStart( int suppliedID )
    {
        // Music and the spin sound start before the reels move; the spin sound plays only for
        // manual spins.
        BeginBGM(IsAutoSpin);

        // 스핀 SFX - 오토스핀이 아닐때
        if ( IsAutoSpin == false && null != Gokit.Singleton<iAudio>.Instance )
            AudioController.Play( "spin" );

        // 빠른회전모드
        if (SlotDefine.DebugFastMode)
        {            
            // Fast mode fills every reel at once instead of spinning. It always passes -1, so a
            // supplied id from the double-up is not used on this path.
            var supplieds = DoTutorial(-1);
            
            for (int i = 0; i < Reel.Reels.Count; ++i)
            {
                var reelElement = Reel.Reels[i];
                if (reelElement != null)
                {
                    reelElement.ResetReel();
                    reelElement.FirstAddSymbol(i, eventFreeSpinMode.IsFreeSpinMode , supplieds);
                }
            }
        }
        // 선형회전모드
        else
        {
            //확장 모드일경우 봉인을 건다
            if( SlotDefine.Instance.m_gameMode == SlotDefine.GameMode.ExpendWild )
            {
                // The last reel is locked during the spin; EventBetweenWin unlocks it and runs its
                // extra spin when there is a win.
                Reel.LastReel.Lock();
            }

            // 전체 회전
            yield return Reel.DoSpinAll(eventFreeSpinMode.IsFreeSpinMode, 
                                        DoTutorial(suppliedID));

            //모두 멈출때까지 기다림
            while ( !Reel.IsStopAll() )
            {
                yield return new WaitForEndOfFrame();
            }
            // 프리징 모드 체크~
            yield return Reel.DoFreezingMode( eventFreeSpinMode.IsFreeSpinMode );
        }




        
        // Reel sounds that may still be looping are stopped after either path.
        if (null != Gokit.Singleton<iAudio>.Instance)
        {
            if( AudioController.IsPlaying( "reel_more_spin" ) ) AudioController.Stop("reel_more_spin");
            if( AudioController.IsPlaying( "spin" ) ) AudioController.Stop("spin");
        }
    }


    public System.Collections.IEnumerator DoBonusGame()
    {
        // Used only by slots without free-spin mode. Bonus symbols are counted without link
        // symbols, and the bonus event decides what the count triggers.
        if ( SlotDefine.Instance.UsingFreeSpinMode == false &&
            eventBonusGame != null  )
        {            
            var result_all = ResultSymbolListAll();
            int nCountBonus = result_all.Count( s => s.GetSymbolType == SymbolInfo.TYPE.bonus && !s.IsLinkSymbol);

            yield return eventBonusGame.BeginEvent( nCountBonus );
        }
    }
    public System.Collections.IEnumerator DoFreeSpinMode( bool bRetry )
    {
        // 프리스핀 모드~
        if (SlotDefine.Instance.UsingFreeSpinMode)
        {            
            var result_all = ResultSymbolListAll();
            // Scatter count excludes link symbols; the event's callback result becomes the new
            // IsAutoSpin value.
            int nCountScatter = result_all.Count(s => s.GetSymbolType == SymbolInfo.TYPE.scatter && !s.IsLinkSymbol);

            yield return eventFreeSpinMode.BeginEvent( bRetry, nCountScatter ,( bool result ) => 
            {
                IsAutoSpin = result;
            });
        }
    }
    System.Collections.IEnumerator DoEnd(bool bLevelUp )
    {
        // Music is settled first, then the level-up event if this spin levelled up.
        EndBGM();

        // 레벨업 연출
        if (bLevelUp)
        {
            yield return LevelManager.Instance.BeginEvent();
        }

        // 더블업
        if ( SlotDefine.DebugFastMode == false &&
              UI_DoubleUpMode.Instance != null)
        {            
            // Fast mode skips the double-up; BeginSlotMachine then credits the previous spin's
            // total win directly on the next spin.
            yield return UI_DoubleUpMode.Instance.BeginGame( IsAutoSpin , eventFreeSpinMode.IsFreeSpinMode, LevelManager.Instance.IsMaxBet  , slotWin.m_total_win );
        }
    }
    System.Collections.IEnumerator BeginSlotMachine( bool auto , int suppliedID )
    {
        // A second start while a spin runs, or while any reel is still moving, is logged and
        // ignored.
        if( IsPlayingSlotMachine )
        {
            Debug.LogError("Already BeginSlotMachine");
            yield break;
        }
        
		if(Reel.IsStopAll() == false )
        {
            Debug.LogError("Faild BeginSlotMachine Reel Is Not StopAll");
            yield break;
        }
		




		IsPlayingSlotMachine                = true;
		// Speeds are reset from the resource on every spin.
		SlotDefine.Instance.SPIN_SPEED      = m_resources.Spin_Speed;
        SlotDefine.Instance.FREESPIN_SPEED  = m_resources.Free_Speed;
        // 더블업이 완료될때까지 기다림
        if (UI_DoubleUpMode.Instance != null)
        {
            // A double-up still in progress cancels the spin: the bet charged in DoInput is given
            // back and the button turns on again.
            if (UI_DoubleUpMode.Instance.IsPlaying)
            {
                // A double-up still running also cancels the spin; during free spins no bet was
                // charged, so nothing is given back.
                if (eventFreeSpinMode.IsFreeSpinMode == false)
                    JsonTable_SavePath<SaveSlotTable>.Instance.IncreaseCredits(LevelManager.Instance.totalBet);
                UI_Button_Spin.Instance.SetButtonState(UI_Button_Spin.Button_State.spin);
                IsPlayingSlotMachine = false;
                yield break;
            }
            // In fast mode the previous spin's win is credited here, because DoEnd skipped the
            // double-up.
            if (SlotDefine.DebugFastMode)
            {
                JsonTable_SavePath<SaveSlotTable>.Instance.IncreaseCredits(slotWin.m_total_win);                
            }
            else
            {
                yield return UI_DoubleUpMode.Instance.EndGame();
            }
        }


        // Experience is added before the reels spin, and the level-up flag is kept for DoEnd and
        // UnlockGame.
        bool bLevelUp = LevelManager.Instance.AccumulateExp();        
        UpdateButtons(eventFreeSpinMode.IsFreeSpinMode, IsAutoSpin);
        slotWin.StopDisplayWins();
        
        
        // 디버그
        if (UI_LabelInfo.Instance != null)
        {
            // Shows the spin count and the tutorial count as they will be after this spin, since
            // IncreaseSpinCount and DoTutorial change them later.
            string debugText = string.Format("Round {0}/{1}/{2}",
                JsonTable_SavePath<SaveSlotTable>.Instance.TotalSpinCount+1,
                JsonTable_SavePath<SaveSlotTable>.Instance.TotalFreeSpinModeCount,
                JsonTable_SavePath<SaveSlotTable>.Instance.RemainTutorialCount-1);

            UI_LabelInfo.Instance.SetLabelInfo_Debug(debugText);
        }


        // 회전 시작
        yield return DoStart(suppliedID);

        // 당첨 결과 표시하기	
        yield return DoWin();

        // 프리스핀 모드가 아니라면, 동결된 심볼이 있다면 초기화 해준다.
        if( eventFreeSpinMode.IsFreeSpinMode == false )
        {
            eventFreezingSymbol.EndEvent();
        }

        // 당첨 이펙트
        yield return DoEnd( bLevelUp );

        // 스핀 카운트 증가
        JsonTable_SavePath<SaveSlotTable>.Instance.IncreaseSpinCount();


        // 프리스핀 모드&오토 모드 해금 체크
        if ( bLevelUp && !eventFreeSpinMode.IsFreeSpinMode )            
        {
            yield return UnlockGame();
        }
        // Cleared before DoInput(true), because DoInput treats input during a running spin as a
        // snap request.
        IsPlayingSlotMachine = false;

        // 오토스핀이라면 다시 회전
        if ( IsAutoSpin)
        {
            // An auto respin goes through DoInput, so the bet is charged again outside free spins,
            // and a failed charge ends auto spin.
            DoInput(true);
        }
        else
        {
            UI_Button_Spin.Instance.SetButtonState(UI_Button_Spin.Button_State.spin);
        }
    }
    

    public void DoInput( bool auto , int suppliedID = -1 )
    {        
        // 어떤 모드라도 버튼은 비활성화
        UI_Button_Spin.Instance.TurnOff();

        // During a spin, input outside free spins means snap: auto spin is cancelled and the reels
        // are told to stop early.
        if (IsPlayingSlotMachine == true)
        {
            // 프리스핀 모드일경우 무시
            if (eventFreeSpinMode.IsFreeSpinMode == false)
            {
                IsAutoSpin = false;
                StartCoroutine(Reel.DoSnap());
                UI_Button_Spin.Instance.SetButtonState(UI_Button_Spin.Button_State.snap);
            }
        }
        else
        {
            // IsAutoSpin is set before paying, so a failed payment below can clear it again.
            IsAutoSpin = auto;

            // 일반 스핀모드 동전 소모
            if (eventFreeSpinMode.IsFreeSpinMode == false)
            {
                // 소모할 수 없다면 종료
                if( trySpin() == false )
                {
                    EasyADS.AnalyticsMsg("NO_MONEY");
                    IsAutoSpin = false;
                    UI_Popup.Instance.OpenPopup(UI_Popup.PopupState.Shop_Alarm);
                    UI_Button_Spin.Instance.SetButtonState(UI_Button_Spin.Button_State.spin);
                    return;
                }
            }
            // The bet is charged before the coroutine starts; BeginSlotMachine refunds it if a
            // double-up is still running.
            StartCoroutine( BeginSlotMachine(auto, suppliedID));                       
        }
    }
    /// <summary>
    /// Win이벤트 - 전
    /// </summary>
    System.Collections.IEnumerator EventPrevWin()
    {
        // Only the first skill found runs, in the order listed below. The random skill gets every
        // result symbol; the others get only the matching symbols.
        List<Symbol> results = null;
        // 스킬모드 발동
        // 1. 삼지창 (세로확장)
        if ( (results = ResultSymbolSkillList(SymbolInfo.SKILL.change_vertical)) != null )
        {            
            yield return skillChangeVertical.DoSkill(results);
        }
        // 2. 삼지창 X2 (세로확장)
        else if ((results = ResultSymbolSkillList(SymbolInfo.SKILL.change_vertical_big)) != null)
        {            
            yield return skillChangeVertical.DoSkill(results);            
        }
        // 3. 오브 (폭탄)
        else if((results = ResultSymbolSkillList(SymbolInfo.SKILL.change_bomb)) != null )
        {         
            yield return skillChangeVertical.DoSkill(results);

        }
        // 4. 보물상자 (무작위 대량 변경)
        else if((results = ResultSymbolSkillList(SymbolInfo.SKILL.change_random)) != null )
        {            
            yield return skillChangeRandom.DoSkill(ResultSymbolListAll(), eventFreeSpinMode.IsFreeSpinMode);
        }
        // 5. 검 (칼)
        else if ((results = ResultSymbolSkillList(SymbolInfo.SKILL.change_sword)) != null)
        {
            yield return skillChangeVertical.DoSkill(results);
        }

        // During free spins the freezing event runs after any skill.
        if ( eventFreeSpinMode.IsFreeSpinMode )
        {
            yield return eventFreezingSymbol.BeginEvent();
        }
    }
    /// <summary>
    /// Win이벤트 - 사이
    /// </summary>
    System.Collections.IEnumerator EventBetweenWin()
    {
        // 확장모드라면 리스크 이벤트 필요~
        if (SlotDefine.Instance.m_gameMode == SlotDefine.GameMode.ExpendWild)
        {
        // 봉인 해제
        Reel.LastReel.UnLock();            
            
            int remainCount = UI_SlotFrame.BOX(Reel.LastReel.m_ReelIndex).RESULT_LINE_COUNT * 2;
            yield return Reel.DoExtendModeSpin( Reel.LastReel.m_ReelIndex , 
                                                eventFreeSpinMode.IsFreeSpinMode ,
                                                remainCount );
        }
    }
    /// <summary>
    /// Win이벤트 - 후
    /// </summary>
    System.Collections.IEnumerator EventAfterWin( List<PayLineIndex> win_indexs , Action<bool /* result */> callback )
    {
        // 당첨 셈블사라지기
        if (SlotDefine.Instance.m_gameMode == SlotDefine.GameMode.TetrisMode)
        {
            // 심볼이 1개라도 있다면 다시 회전
            if ( win_indexs != null && win_indexs.Count > 0 )
            {
                // 이펙트 생성        
                if (SlotDefine.DebugFastMode == false)
                {
                    // Effects come first, then the win display stops, and each symbol is looked up
                    // again before it is destroyed.
                    foreach (var index in win_indexs)
                    {
                        var symbol = FindPaySymbol(index);
                        if( symbol != null ) slotWin.CreateFXWins( symbol.transform.position , Color.white );
                    }
                    yield return new WaitForSeconds(0.6f);
                }
                slotWin.StopDisplayWins();
                foreach (var index in win_indexs)                
                {
                    var symbol = FindPaySymbol(index);
                    if (symbol != null)
                    {                        
                        DestroySymbol(symbol, true);
                    }
                    else
                    {
                        Debug.LogErrorFormat("not found symbol {0}", index);
                    }
                }

                //전부 채워질때까지 기다림
                yield return Reel.WaitingStopSymbol();         
                callback.Invoke( true );
            }
        }
        // 컷트 릴
        else if ( SlotDefine.Instance.m_gameMode == SlotDefine.GameMode.CutReel )
        {
            if (win_indexs != null && win_indexs.Count > 0)
            {
                if (SlotDefine.DebugFastMode)
                {
                    slotWin.StopDisplayWins();
                    Reel.ShiftReel();
                }
                else
                {
                    slotWin.StopDisplayWins();
                    if (Gokit.Singleton<iAudio>.Instance != null)
                        AudioController.Play("reel_cut");
                    // Outside fast mode the first box's wait effect frames the reel shift, with
                    // fixed pauses of 0.5 and 1 second.
                    UI_SlotFrame.BOX(0).SetWaitFX(true);
                    yield return new WaitForSeconds(0.5f);
                    Reel.ShiftReel();
                    yield return new WaitForSeconds(1f);
                    UI_SlotFrame.BOX(0).SetWaitFX(false);
                }
                callback.Invoke( true );
            }
        }
    }
    System.Collections.IEnumerator DoWin()
    {
        // 당첨 이벤트 Loop 시작
        bool retry_event = false;
        // Reset runs once before the loop, not on each retry pass.
        slotWin.Reset();

        do
        {
            // 스킬모드
            yield return EventPrevWin();

            // 당첨 체크하기
            bool isWin = false;
            // BeginWin reports through its callback whether this pass found a win.
            yield return slotWin.BeginWin(
                IsAutoSpin,
                eventFreeSpinMode.IsFreeSpinMode ,
                (bool r) =>
                {
                    isWin = r;
                });

            // 당첨 셈플이 있다면 사이
            if ( isWin )
            {
                yield return EventBetweenWin();
            }
                                                 
            yield return slotWin.EndWin(
                eventFreeSpinMode.IsFreeSpinMode,
                (bool isPowerWin) =>
                {
                    // A power win stops auto spin outside free spins, unless the debug non-stop
                    // flag is set.
                    if (eventFreeSpinMode.IsFreeSpinMode == false && 
                        isPowerWin && 
                        SlotDefine.DebugNoneStop == false)
                    {
                        IsAutoSpin = false;
                }
                });

            // 특정 slot mode라면 프리스핀 모드
            yield return DoFreeSpinMode(retry_event);
            yield return DoBonusGame();

            // 프리스핀모드 시작했다면 이슬롯 종료
            if (eventFreeSpinMode.IsStartFreeSpinMode)
            {
                break;
            }

            // 프리스핀이 종료되려면 한번더 이벤트를 실행해준다
            if (eventFreeSpinMode.IsLastFreeSpinMode)
            {
                eventFreeSpinMode.EndEvent();
                break;
            }

            // Cleared before each after-win step, so the loop repeats only when that step calls
            // back true.
            retry_event = false;
            yield return EventAfterWin( slotWin.WinSymbolListAll(), (bool retry) => {
                            if (retry)
                            {
                                retry_event = true;
                            }
                                });
        }
        while (retry_event);         
        
        
                
        // 정산후 초기화 - 스핀 Ready 상태 
        if ( IsAutoSpin == false && slotWin.m_total_win > 0)
        {
            slotWin.StartDisplayWins();
        }        
    }
}
