/*
 * Shows a paged leaderboard in one of three views and submits new scores. The Local view is read
 * from and written to an XML file at m_LocalURL, while Global and Friends are fetched from a
 * server one page at a time. A web request is started by setting the static loadUrl, m_WebState,
 * webLoadFinished = false and haveWebLoad = true, then instantiating webFab. WebloadCoroutine,
 * begun through InitWebLoad, fetches loadUrl into the static web and sets webLoadFinished. Update,
 * which the owner must call each frame, then runs WebLoadDone to validate, parse and draw. A new
 * score goes from AddNewScore through the OnGUI name dialog to HandleFreshScore.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System;

public class LeaderBoardMgr {
	
	/// <summary>
	/// Instance of webFab made for each request and destroyed in WebLoadDone.
	/// </summary>
	private GameObject wwwObj;
	public GameObject waitIcon;
	
	/// <summary>
	/// Zero-based page index. prevPage keeps the value from before the last SetCurPage so that a
	/// failed load can go back to it.
	/// </summary>
	public int curPage;
	private int prevPage;
	
	/// <summary>
	/// Set when a request is issued. Update uses it with webLoadFinished to run WebLoadDone exactly
	/// once per finished request.
	/// </summary>
	private bool haveWebLoad;
		
     /// <summary>
     /// On Facebook, HandleStateChange cycles through all three views. Elsewhere it only toggles
     /// between Local and Global.
     /// </summary>
     public enum BoardState {Local,Global,Friends}

	public string m_AddUrl = "http://leaderboard.example/api/?action=add";
	
	public TextMesh m_DebugTextMesh;

	/// <summary>
	/// These statics outlive any instance and restore each view's page in HandleStateChange.
	/// last_local_rank_start holds a page index, because SetCurPage writes curPage into it.
	/// </summary>
	public static int last_global_page = 0;
	public static int last_friends_page = 0;
	public static int last_local_rank_start = 0;
	/// <summary>
	/// Taken from the &lt;this&gt; block of a server response. Rows whose score_id equals it are
	/// drawn in the highlight colour.
	/// </summary>
	public int added_score_id;
		
	public int added_rank;
	
	public bool haveFreshScore;
	public string defaultName;
	public string enteredName = string.Empty;
	
	public GameObject textFab;
	public GameObject textFabLeft;
	public GameObject webFab;
	
	/// <summary>
	/// Rows per page. It is a divisor in ParseLeaderboardXML and HandleFreshScore, so it must be
	/// positive.
	/// </summary>
	public int display_rows;
	public int display_rank_start =0;
	public int total_pages=1;
	public int total_rows;
	
	/// <summary>
	/// Y position of the first row. Each later row is drawn 30 units lower.
	/// </summary>
	public float top = 130.0f;
	
	public float rank_left = -220.0f;
	public float name_left = -205.0f;
	public float score_left = 240.0f;
		
	/// <summary>
	/// MakePageLoadParms appends "action=list..." directly to these, so they must already end in a
	/// query separator.
	/// </summary>
	public string m_FriendsURL;
	public string m_GlobalURL;
	/// <summary>
	/// A file path rather than a URL. LoadLeaderBoard_Local reads it and OutputXML overwrites it.
	/// </summary>
	public string m_LocalURL;
	
	public string xmlOut;
	
	public string lastUsedName;
	
	/// <summary>
	/// Shared by every instance, so only one request can be in flight; each WebloadCoroutine run
	/// replaces it.
	/// </summary>
	private static WWW web;
	/// <summary>
	/// Starts true so that paging and view changes are allowed before any request has been made.
	/// </summary>
	public static bool webLoadFinished = true;
	static string  loadUrl;
	
	/// <summary>
	/// enterName shows the name dialog in OnGUI. nameIsEntered is set by Return or by Submit and
	/// lets Update pass the score on to HandleFreshScore.
	/// </summary>
	public bool enterName = false;
	public bool enteringName = false;
	public bool nameIsEntered = false;
	
	/// <summary>
	/// When false, a new score is only sent to the server and is neither inserted into nodes nor
	/// written to the file.
	/// </summary>
	public bool m_WriteLocal = true;
	
	/// <summary>
	/// Ready means no request is pending. HandleStateChange and a pending fresh score both wait for
	/// it.
	/// </summary>
	public enum WebState {Ready,Add,GlobalLoad,FriendLoad};
	public static WebState m_WebState;
	 
	
	/// <summary>
	/// Parsed rows in file or response order. Local draws a slice of them by page; the web views
	/// hold only the fetched page.
	/// </summary>
	List<ScoreNode> nodes = new List<ScoreNode>();
	
	/// <summary>
	/// One leaderboard row: its values, its three text objects, and a shadow copy of each object.
	/// </summary>
	internal class ScoreNode{
		internal string name;
		internal GameObject nameObj;
		internal GameObject shadow_nameObj;
		
		internal int score;
		internal string scoreStr;
		internal GameObject scoreObj;
		internal GameObject shadow_scoreObj;
		
		internal int rank;
		internal string rankStr;
		internal GameObject rankObj;
		internal GameObject shadow_rankObj;
		
		
		/// <summary>
		/// -1 for parsed entries that have no score_id tag; a score made by AddNewScore keeps the
		/// default 0.
		/// </summary>
		internal int score_id;
	}
	
	/// <summary>
	/// Geometry of the name-entry dialog box, its text field and its button, centred by the
	/// constructor.
	/// </summary>
	public float bx;
	public float by;
	public float bw = 185f; //185
	public float bh = 120f; // 120
	
	public float tx;
	public float ty;
	public float tw = 120.0f; // 120
	public float th = 20.0f;
	
	public float btx;
	public float bty;
	public float btw = 75.0f; // 75
	public float bth = 35.0f;
	
	public GUISkin customSkin = null;
	        
	/// <summary>
	/// Lowercase hex MD5 of the UTF-8 bytes. Each byte is padded to two digits, so 16 bytes give
	/// exactly 32 characters.
	/// </summary>
	public string Md5Sum(string strToEncrypt)
    {
        System.Text.UTF8Encoding ue = new System.Text.UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt);

        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash(bytes);

        string hashString = "";

        for (int i = 0; i < hashBytes.Length; i++)
        {
            hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }
		return hashString.PadLeft(32, '0');		

    }
	
	/// <summary>
	/// Lowercase hex SHA-1 of the UTF-8 bytes: 20 bytes give 40 characters, so the PadLeft(32)
	/// never adds anything. HandleFreshScore uses it for the auth parameter.
	/// </summary>
	public string Sha1Sum(string strToEncrypt)
    {
        System.Text.UTF8Encoding ue = new System.Text.UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt);

       SHA1CryptoServiceProvider csp = new SHA1CryptoServiceProvider();
        byte[] hashBytes = csp.ComputeHash(bytes);

        string hashString = "";

        for (int i = 0; i < hashBytes.Length; i++)
        {
            hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }
		return hashString.PadLeft(32, '0');		

    }
	
	/// <summary>
	/// Reads Screen size, so the instance must be built once the screen is available.
	/// </summary>
	public LeaderBoardMgr() { display_rank_start = 0; 
		enterName = false;
		enteringName = false;
		
		Debug.Log("Screen Width: " + Screen.width);
		
		// Screen.width/2 is integer division: for a width of 801 and bw 185, bx = 400 - 92.5 =
		// 307.5.
		bx = Screen.width/2 - bw/2;
		by = Screen.height/2 - bh/2;
		
		tx = Screen.width/2 - tw/2;
		// The text field sits 30 below the box top, and the button 20 below the field.
		ty = by+30;
		
		btx = Screen.width/2 - btw/2;
		bty = ty+th+20;
		
		if (Main.m_Platform == default(Main.Platform) || Main.m_Platform == Main.Platform.Facebook){
			m_WriteLocal = false;
		}
		
	}
	
	/// <summary>
	/// forward 1 moves to the next view and 0 to the previous one. Any other value keeps the view
	/// but still reloads it. Ignored while a request is pending.
	/// </summary>
	public void HandleStateChange(int forward){
		
		if (m_WebState != WebState.Ready){
			Debug.Log("web is busy");
			return;
		}
		
	
		
		// Forward order is Local, Friends, Global, then back to Local; the backward order is the
		// reverse.
		if (Main.m_Platform == Main.Platform.Facebook){
			if (forward == 1){
				if (state == BoardState.Local){
					state = BoardState.Friends;
				}
				else if (state == BoardState.Friends){
					state = BoardState.Global;
				}
				else if (state == BoardState.Global){
					state = BoardState.Local;
				}
			
			}
			else if (forward == 0){
				if (state == BoardState.Local){
					state = BoardState.Global;
				}
				else if (state == BoardState.Friends){
					state = BoardState.Local;
				}
				else if (state == BoardState.Global){
					state = BoardState.Friends;
				}
			}
		}
		else{
			// Both directions toggle between Local and Global. A Friends state stays Friends here.
			if (forward == 1){
				if (state == BoardState.Local){  // iPhone only local or global.  other local is last
					state = BoardState.Global;
				}
				else if (state == BoardState.Global){
					state = BoardState.Local;
				}
			
			}
			else if (forward == 0){
				if (state == BoardState.Local){
					state = BoardState.Global;
				}
				else if (state == BoardState.Global){
					state = BoardState.Local;
				}
			}
		
		}
		
		// Old rows and their objects are removed before the new view loads.
		ClearNodes();
		switch (state){
			case BoardState.Local:
			// Local loads synchronously from the file. Setting webLoadFinished without haveWebLoad
			// keeps Update from calling WebLoadDone.
			SetCurPage(last_local_rank_start);
		 	LoadLeaderBoard_Local(m_LocalURL, display_rank_start);
			CreateGameObjects();
			webLoadFinished = true;
			break;
			
		// Only prepares the request; drawing happens later in WebLoadDone.
		case BoardState.Global:
			webLoadFinished = false;
			haveWebLoad = true;
			SetCurPage(last_global_page);
			loadUrl = MakePageLoadParms(curPage);
			m_WebState = WebState.GlobalLoad;
			wwwObj = (GameObject)UnityEngine.Object.Instantiate(webFab, new Vector3(0.0f, 0.0f,1.0f), Quaternion.identity);
			break;
			
		case BoardState.Friends:
			webLoadFinished = false;
			haveWebLoad = true;
			SetCurPage(last_friends_page);
			loadUrl = MakePageLoadParms(curPage);
			m_WebState = WebState.FriendLoad;
			wwwObj = (GameObject)UnityEngine.Object.Instantiate(webFab, new Vector3(0.0f, 0.0f,1.0f), Quaternion.identity);
			break;			
		}
		
	}
	
	
	public  BoardState state;
	
	/// <summary>
	/// Example: page 2 with display_rows 10 appends "action=list&amp;page=2&amp;perpage=10" to the
	/// Friends or Global base.
	/// </summary>
	string MakePageLoadParms(int page){
	
		string tmpstr = (state == BoardState.Friends) ? m_FriendsURL : m_GlobalURL;
		
		tmpstr += "action=list&page="+page.ToString()+"&perpage="+display_rows.ToString();
	
	
		return tmpstr;
		
	}
	
	/// <summary>
	/// On an invalid response, curPage goes back to prevPage. SetCurPage overwrites prevPage, so it
	/// is restored from tPage: with prev 1 and failed page 2, both end at 1.
	/// </summary>
	public void WebLoadDone(){
		
		bool valid = ValidateLeaderboardXML();
		if (!valid){
			int tPage = prevPage;
			SetCurPage(prevPage);
			prevPage = tPage;
			m_WebState = WebState.Ready;
			UnityEngine.Object.Destroy(wwwObj);
			return;
		}
		
		
		// Any response that passed validation is parsed into nodes, and the request object is
		// destroyed.
		switch (m_WebState){
		case WebState.GlobalLoad:
				if (web.text.Length > 0){
					ClearNodes();
					LoadLeaderBoard_WWW(display_rank_start);
					CreateGameObjects();
				}
				UnityEngine.Object.Destroy(wwwObj);
				break;
		case WebState.FriendLoad:
				if (web.text.Length > 0){
				ClearNodes();
				LoadLeaderBoard_WWW(display_rank_start);
				CreateGameObjects();
				}
				UnityEngine.Object.Destroy(wwwObj);
				break;
		case WebState.Add:
			Debug.Log(web.text);
				// For an Add response, the rows are only refreshed when a web view is showing; the
				// Local view keeps its own insertion.
				if (state != BoardState.Local)
				if (web.text.Length > 0){
					ClearNodes();
					LoadLeaderBoard_WWW(display_rank_start);
					CreateGameObjects();
				}
				UnityEngine.Object.Destroy(wwwObj);
				break;
		}
		m_WebState = WebState.Ready;
		
	}
	
	/// <summary>
	/// Reads loadUrl when it starts, so loadUrl must be set first. It polls once per frame until
	/// the WWW is done.
	/// </summary>
	static IEnumerator WebloadCoroutine(){
	
	web = new WWW(loadUrl) ;
        while (!web.isDone){
			yield return 0;
		}
		webLoadFinished = true;
		yield return 0;
	
	}
	
	/// <summary>
	/// The coroutine runs on wr and lives only as long as wr is active.
	/// </summary>
	public static void InitWebLoad(Webroutine wr){
		wr.StartCoroutine( WebloadCoroutine() );
	}

	
	
	/// <summary>
	/// Returns 0 or -1. ParseLeaderboardXML catches its own errors, so -1 here comes from building
	/// the reader or logging.
	/// </summary>
	public int LoadLeaderBoard_WWW(int rank){
		
		int result =0;
		try{
		
			TinyXmlReader xReader = new TinyXmlReader(web.text);
			Debug.Log(web.text);
			ParseLeaderboardXML(xReader, rank);
		
		}
		catch{
			result = -1;
			Debug.Log("Error reading file");
		}
		
		return result;
	}
	
	/// <summary>
	/// A missing or unreadable file yields -1 and adds no rows.
	/// </summary>
	public int LoadLeaderBoard_Local(string path, int rank){
		
		int result = 0;
		try{
		
			TinyXmlReader xReader = new TinyXmlReader(System.IO.File.ReadAllText(path));
			ParseLeaderboardXML(xReader, rank);
		
		}
		catch{
			result = -1;
			Debug.Log("Error reading file");
		}
		
		return result;
		
	}
	
	/// <summary>
	/// False when there is no WWW, when it reports an error, when the text fails to parse, or when
	/// any &lt;count&gt; is non-numeric or at most zero. A response with no &lt;count&gt; at all
	/// passes.
	/// </summary>
	public bool ValidateLeaderboardXML(){
	
		bool valid = true;

		
		if (web == null){
			Debug.LogError("Null Webobj");
			valid = false;
		}else if (web.error != null){
			Debug.Log(web.error);
			valid = false;
		}else {
			try {
				
				TinyXmlReader xReader = new TinyXmlReader(web.text);
					while (xReader.Read()){
						if (xReader.isOpeningTag && xReader.tagName.Equals("count") ){
							
							int count = Convert.ToInt32(xReader.content, 10);
							if (count <= 0){
								valid = false;
							}
						}
					}
			
			}
			catch{
				valid = false;
				Debug.Log("Error parsing leaderboard text");
			}
		}
		
		return valid;
	}
	
	/// <summary>
	/// Appends to nodes without clearing them, so callers run ClearNodes first. A rank, name or
	/// score tag before any entry hits a null tempNode; the catch then returns -1 and keeps the
	/// rows already parsed.
	/// </summary>
	public int ParseLeaderboardXML(TinyXmlReader p, int startRank){
		
		int result = 0;
		
		display_rank_start = startRank;
		total_rows = 0;
		
		bool tOnly = false;
		
	
		try{
			
			ScoreNode tempNode = null;

			while (p.Read()){
				
				if (p.isOpeningTag){
			
					// Tags inside <this> describe the score just submitted, not a displayed row.
					if (p.tagName.Equals("this")){
						tOnly = true;
					}
					else if (p.tagName.Equals("count")){
						total_rows = Convert.ToInt32(p.content, 10);
					}else if (p.tagName.Equals("pages")){
						total_pages = Convert.ToInt32(p.content, 10);
					}
					
					if (tOnly == false){			
					
						if (p.tagName.Equals("entry")){
							tempNode = new ScoreNode();
							tempNode.score_id = -1;
							nodes.Add(tempNode);
							
						}else if (p.tagName.Equals("rank")){
							tempNode.rank = Convert.ToInt32(p.content, 10);
							tempNode.rankStr = p.content;
							tempNode.rankStr  += ".";
						}
						else if (p.tagName.Equals("name")){
							tempNode.name = p.content;
						}
						else if (p.tagName.Equals("score_id")){
							tempNode.score_id = Convert.ToInt32(p.content, 10);
						}
						else if (p.tagName.Equals("score")){
						
							tempNode.score = Convert.ToInt32(p.content, 10);
							
							tempNode.scoreStr = p.content;
							
						}
					} else {  // tonly
						if (p.tagName.Equals("score_id")){
						
							added_score_id = Convert.ToInt32(p.content, 10);
							
						}else if (p.tagName.Equals("rank")){
							int tRank = Convert.ToInt32(p.content, 10);
							// Moves to the page holding that rank. Rank 25 with 10 rows gives
							// (25-1)/10 = page 2, which covers ranks 21 to 30.
							SetCurPage((tRank-1)/display_rows);
						}
					}
					
				}else{
					if (p.tagName.Equals("this")){
						tOnly = false;
					}
				}
				
				
			}// while
	
				
		}
		catch{
			result = -1;
			Debug.Log("Error parsing leaderboard text");
		}
		
		if (total_pages == 0){
			total_pages = 20;
		}
		
		return result;
	}
	
	
	
	/// <summary>
	/// Ignored while a fetch is pending.
	/// </summary>
	private void LoadForPage(bool pageDown){
		
		if (webLoadFinished == false){
			return;
		}
		
		
		
		switch (state){
		
		case BoardState.Local:
			// The rank start is clamped here, but CreateGameObjects recomputes it from curPage.
			if (pageDown != false){
				display_rank_start += display_rows;
			}
			else{
				display_rank_start -= display_rows;
			}
			if (display_rank_start >= nodes.Count){
				display_rank_start = nodes.Count - display_rows;
			}
			if (display_rank_start <= 0){
				display_rank_start = 0;
			}
			
			if (pageDown != false){
				// Advances only if another page exists. With 25 rows, 10 per page and curPage 2,
				// 30 < 25 fails, so the page stays.
				if (display_rows*(curPage+1) < nodes.Count)
				SetCurPage(curPage+1);
			}
			else{
				if (curPage > 0)
				SetCurPage(curPage-1);
			}
			
			ClearNodeGameObjs();
			CreateGameObjects();
			
			last_local_rank_start = curPage;

			
			break;
		case BoardState.Global:
			
			// There is no upper bound for web views. A page past the end that returns a count of 0
			// fails validation, and WebLoadDone then reverts to prevPage.
			if (pageDown != false){
				SetCurPage(curPage+1);}
			else{
				if (curPage > 0)
					SetCurPage(curPage-1);
			}
				
			loadUrl = MakePageLoadParms(curPage);
			
			m_WebState = WebState.GlobalLoad;
			
		
			
			webLoadFinished = false;
			haveWebLoad = true;
			
			wwwObj = (GameObject)UnityEngine.Object.Instantiate(webFab, new Vector3(0.0f, 0.0f,1.0f), Quaternion.identity);
			
			break;
			
		case BoardState.Friends:
			
			if (pageDown != false){
				SetCurPage(curPage+1);}
			else{
				if (curPage > 0)
					SetCurPage(curPage-1);
			}
				
			loadUrl = MakePageLoadParms(curPage);
			
			m_WebState = WebState.FriendLoad;
			
			
			
			webLoadFinished = false;
			haveWebLoad = true;
			
			wwwObj = (GameObject)UnityEngine.Object.Instantiate(webFab, new Vector3(0.0f, 0.0f,1.0f), Quaternion.identity);
			
			break;
		}
		
		
	}
	
	/// <summary>
	/// The page is stored in the static slot chosen by state, so state must already be set.
	/// </summary>
	public void SetCurPage(int page){
		
		prevPage = curPage;
		curPage = page;
		
		display_rank_start = display_rows * curPage;
		
		switch (state){
		case BoardState.Global:
	
			last_global_page = curPage;
			break;
		case BoardState.Friends:
		
			last_friends_page = curPage;
			break;
		case BoardState.Local:
	
			last_local_rank_start = curPage;
			break;
		
		}
		
	}
	
	public void PageDown(){
		LoadForPage(true);
	
	}
	
	public void PageUp(){
		
		LoadForPage(false);
		
	}
	
	/// <summary>
	/// Local takes rows from curPage*display_rows; the web views draw from 0 because nodes hold
	/// only one page. Each row makes six TextMesh objects, with shadows offset by (1,-1) and given
	/// zero alpha. With top 130, the third row sits at y 70.
	/// </summary>
	public void CreateGameObjects(){
	
		float tTop = top;
		
		Debug.Log("create leaderboard game obj");
		
		switch (state){
			
			case BoardState.Local:
			display_rank_start = display_rows * curPage;
			Debug.Log("Start:"+display_rank_start);
			break;
			
			case BoardState.Global:
			display_rank_start = 0;
			break;
			
			case BoardState.Friends:
			display_rank_start = 0;
			break;
		}
		
		
		
		Color shadow = new Color(1.0f,1.0f,1.0f,0.0f);
		Color good = new Color(0.4f,0.9f,0.7f,1.0f);
		Color bad = new Color(1.0f,0.0f,0.0f,1.0f);
		Color nodeColor;
		
		float offX = 1.0f;
		float offY = 1.0f;
		
		for (int i=display_rank_start; i < display_rank_start+display_rows; i++){
			// The second test stops at the end of the list on a short last page.
			if ( i < display_rank_start+display_rows && i < nodes.Count){
				
				if (nodes[i].score_id == added_score_id){
					nodeColor = bad;
				}
				else {
					nodeColor = good;
				}
				//rank
				nodes[i].rankObj = (GameObject)UnityEngine.Object.Instantiate(textFab, new Vector3(rank_left, tTop, 1.0f), Quaternion.identity);
				TextMesh text = (TextMesh)nodes[i].rankObj.GetComponent("TextMesh");
				text.text = nodes[i].rankStr;
				nodes[i].rankObj.renderer.material.color = nodeColor;
				
				nodes[i].shadow_rankObj = (GameObject)UnityEngine.Object.Instantiate(textFab, new Vector3(rank_left+offX, tTop-offY, 1.0f), Quaternion.identity);
				text = (TextMesh)nodes[i].shadow_rankObj.GetComponent("TextMesh");
				text.text = nodes[i].rankStr;
				nodes[i].shadow_rankObj.renderer.material.color = shadow;
				
				//name
				nodes[i].nameObj = (GameObject)UnityEngine.Object.Instantiate(textFabLeft, new Vector3(name_left, tTop, 1.0f), Quaternion.identity);
				text = (TextMesh)nodes[i].nameObj.GetComponent("TextMesh");
				text.text = nodes[i].name;
				nodes[i].nameObj.renderer.material.color = nodeColor;
				
				
				
				nodes[i].shadow_nameObj = (GameObject)UnityEngine.Object.Instantiate(textFabLeft, new Vector3(name_left+offX, tTop-offY, 1.0f), Quaternion.identity);
				text = (TextMesh)nodes[i].shadow_nameObj.GetComponent("TextMesh");
				text.text = nodes[i].name;
				nodes[i].shadow_nameObj.renderer.material.color = shadow;
				
				//score
				nodes[i].scoreObj = (GameObject)UnityEngine.Object.Instantiate(textFab, new Vector3(score_left, tTop, 1.0f), Quaternion.identity);
				text = (TextMesh)nodes[i].scoreObj.GetComponent("TextMesh");
				text.text = nodes[i].scoreStr;
				nodes[i].scoreObj.renderer.material.color = nodeColor;
				
				nodes[i].shadow_scoreObj = (GameObject)UnityEngine.Object.Instantiate(textFab, new Vector3(score_left+offX, tTop-offY, 1.0f), Quaternion.identity);
				text = (TextMesh)nodes[i].shadow_scoreObj.GetComponent("TextMesh");
				text.text = nodes[i].scoreStr;
				nodes[i].shadow_scoreObj.renderer.material.color = shadow;
				
				tTop -= 30.0f;
			}
		}
	}
	
	/// <summary>
	/// Destroys every row object and empties the list.
	/// </summary>
	public void ClearNodes(){
		for (int i = 0; i < nodes.Count; i++){
			
				UnityEngine.Object.Destroy(nodes[i].scoreObj);
				UnityEngine.Object.Destroy(nodes[i].nameObj);
				UnityEngine.Object.Destroy(nodes[i].rankObj);
				UnityEngine.Object.Destroy(nodes[i].shadow_scoreObj);
				UnityEngine.Object.Destroy(nodes[i].shadow_nameObj);
				UnityEngine.Object.Destroy(nodes[i].shadow_rankObj);
			
		}
		nodes.Clear();
	}
	
	/// <summary>
	/// Keeps the row data but removes its objects. Only the main references are nulled, and those
	/// decide whether each pair is destroyed.
	/// </summary>
	public void ClearNodeGameObjs(){
		for (int i = 0; i < nodes.Count; i++){
			
				if (nodes[i].scoreObj != null){
					UnityEngine.Object.Destroy(nodes[i].scoreObj);
					UnityEngine.Object.Destroy(nodes[i].shadow_scoreObj);
					nodes[i].scoreObj = null;
				}
				
				if (nodes[i].nameObj != null){
					UnityEngine.Object.Destroy(nodes[i].nameObj);
					UnityEngine.Object.Destroy(nodes[i].shadow_nameObj);
					nodes[i].nameObj = null;
				}
				
				if (nodes[i].rankObj != null){
					UnityEngine.Object.Destroy(nodes[i].rankObj);
					UnityEngine.Object.Destroy(nodes[i].shadow_rankObj);
					nodes[i].rankObj = null;
				}
		
			
		}
	}
	
	
	/// <summary>
	/// The owner must call this each frame. The wait icon shows while a request is pending.
	/// </summary>
	public void Update() {
		
		if (webLoadFinished == true && haveWebLoad == true){
			WebLoadDone();
			waitIcon.active = false;
			haveWebLoad = false;
			
		}else if (haveWebLoad == true){
			waitIcon.active = true;
		}else{
			waitIcon.active = false;			
		}
		
		if (haveFreshScore == true){
			
			// A fresh score waits until any request has finished. It then either opens the name
			// dialog or is submitted.
			if (m_WebState != WebState.Ready){
			
				return;
			}
		
			if (nameIsEntered == false){
				enterName = true;
			}else{
				HandleFreshScore();
			}
		}
	}
	
	/// <summary>
	/// An empty name discards the score. Locally, the new score goes before the first lower score,
	/// so ties land after equal scores: with scores 90, 70, 50, a new 70 becomes index 2 and rank
	/// 3.
	/// </summary>
	void HandleFreshScore(){
	
	// don't add empty names
			if (enteredName.Length == 0){
				haveFreshScore = false;
	 			return;
			}
		
			if (haveFreshScore == true){
				m_DebugTextMesh.text = "Have Fresh Score";
				haveFreshScore = false;
				bool i_added_node = false;
				total_rows++;
				
				
				mostRecentScore.name = enteredName; // note this may include funky chars that will break the parser
				
				lastUsedName = enteredName;
				if (m_WriteLocal == true){
					
					m_DebugTextMesh.text = "Write local";
					display_rank_start = 0;
					// display_rank_start counts the nodes passed, so it ends up equal to the
					// insert index.
					for (int i = 0; i < nodes.Count; i++){
						if (mostRecentScore.score > nodes[i].score){
							mostRecentScore.rank = display_rank_start+1;
							mostRecentScore.rankStr = mostRecentScore.rank+".";
							nodes.Insert(i, mostRecentScore);
							i_added_node = true;
							break;
						}
						
						display_rank_start++;
					}
					
					if (i_added_node == false){
						mostRecentScore.rank = display_rank_start+1;
						mostRecentScore.rankStr = mostRecentScore.rank+".";
						nodes.Add(mostRecentScore);
					}
				
					//rerank
					
					for (int i = 0; i < nodes.Count; i++){
						nodes[i].rank = i+1;
						nodes[i].rankStr = nodes[i].rank+".";
					}
					
					// Shows the page holding the new row: index 12 with 10 rows gives page 1.
					SetCurPage(display_rank_start/display_rows);
					
					if (display_rank_start <= 0){
						display_rank_start = 0;
					}
					
					ClearNodeGameObjs();
					CreateGameObjects();
					OutputXML();
				}
				
				// The request carries the escaped name, the score, range 5, and an SHA-1 of "add",
				// name, score and a fixed suffix.
				loadUrl = m_AddUrl;
				loadUrl += "&name="+WWW.EscapeURL(mostRecentScore.name);
				loadUrl += "&score="+mostRecentScore.score;
				loadUrl += "&range="+5;
				loadUrl += "&auth=";
				string authKey = Sha1Sum("add"+mostRecentScore.name+mostRecentScore.score+"YOUR_SCORE_AUTH_SALT");
				loadUrl += authKey;
				Debug.Log(authKey);
				Debug.Log(loadUrl);
				
				m_WebState = WebState.Add;
				
				webLoadFinished = false;
				haveWebLoad = true;
				
				m_DebugTextMesh.text = loadUrl;
				
				m_DebugTextMesh.text = "about to insta";
				wwwObj = (GameObject)UnityEngine.Object.Instantiate(webFab, new Vector3(0.0f, 0.0f,1.0f), Quaternion.identity);
				
			}
		
	}
	
	public void OnGUI(){
		
		// Return sets nameIsEntered even when the dialog is not showing.
		if ( Event.current.type == EventType.KeyDown )
        {
        		// This is the only event type we if we want to find out, which key is pressed.
			Debug.Log(Event.current.keyCode.ToString());
			Debug.Log(Event.current.character.ToString());
			
					
			if (Event.current.keyCode == KeyCode.Return){
	        			enterName = false;
					nameIsEntered = true;
			}
			
          }
		
		if (enterName == true){
			
			GUI.Box(new Rect(bx,by,bw,bh), "Enter your name!", GUI.skin.GetStyle("box"));
			enteringName = true;
			
			GUI.SetNextControlName("NameField");
			
			// Entry is capped at 10 characters. Focus is requested on every call so that typing
			// goes to the field.
			enteredName = GUI.TextField(new Rect(tx,ty,tw,th), enteredName,10 );
			GUI.FocusControl("NameField");
			
			if(GUI.Button(new Rect(btx, bty, btw, bth),"Submit!"))
			{
					
				enterName = false;
				nameIsEntered = true;
			}
			
		}
	}
	
		
	/// <summary>
	/// The pending score built by AddNewScore and filled with a name by HandleFreshScore.
	/// </summary>
	private ScoreNode mostRecentScore;
	
	// called from game
	public void AddNewScore(int score){

		// Replaces any score not yet submitted, and clearing nameIsEntered makes Update ask for a
		// name.
		haveFreshScore = true;
		nameIsEntered = false;
		
		 mostRecentScore = new ScoreNode();
		mostRecentScore.name = string.Empty;
		mostRecentScore.score = score;
		mostRecentScore.scoreStr = score.ToString();
		
	}
	
	
	/// <summary>
	/// Rewrites the whole file from nodes, storing name, score and rank but no score_id.
	/// </summary>
	void OutputXML(){
		
		
		InitXmlOut();
		for (int i = 0; i < nodes.Count; i++){
			xmlOut +=  "\t<entry>\r\n";
			xmlOut +=  "\t\t<name>";
			xmlOut += nodes[i].name;
			xmlOut += "</name>\r\n";
			xmlOut +=  "\t\t<score>";
			xmlOut += nodes[i].scoreStr;
			xmlOut += "</score>\r\n";
			xmlOut +=  "\t\t<rank>";
			xmlOut += nodes[i].rank.ToString();
			xmlOut += "</rank>\r\n";
			xmlOut +=  "\t</entry>\r\n";
		}
		CloseXmlOut();		
		System.IO.File.WriteAllText(m_LocalURL, xmlOut);
	}
	
	void InitXmlOut(){
		xmlOut = "<?xml version=";
		xmlOut +="\"1.0\" encoding=\"utf-8\" ?>\r\n";
		// <startrank> is written but ParseLeaderboardXML does not read it.
		xmlOut += "<leaderboard> <startrank>1</startrank>\r\n";
	}
	
	void CloseXmlOut(){
		xmlOut += "<count>";
		xmlOut += nodes.Count.ToString();
		xmlOut += "</count>\r\n";
		
		xmlOut += "</leaderboard>\r\n";
	}
	
	/// <summary>
	/// Drops the pending score and dialog state without touching nodes or any request.
	/// </summary>
	public void ClearScoreState(){
		
		enterName = false;
		enteringName = false;
		haveFreshScore = false;
		nameIsEntered = false;
	}
	
	
	
	
	
}
