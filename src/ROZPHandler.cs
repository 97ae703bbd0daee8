/*
 * Asks a remote service for ad sources for this device and reports rewarded installs back to it.
 * RequestTasks starts a coroutine that sends a GET with the device value, game id, language and
 * device type. It parses the JSON reply and, for each install event it finds, starts a separate
 * commit coroutine without waiting for it. The device value is read once in StartRequest and
 * reused by the commits, so they must run after it.
 */
using UnityEngine;
using System.Collections;
using MiniJSON;
using System.Collections.Generic;

public class ROZPHandler : PersistentSingleton<ROZPHandler> {
	private string idfa;
	private string lang;
	private string plat;
	private string root = "http://affiliate-service.example/";
	private string gameId ="YOUR_GAME_ID";


	public void RequestTasks()
	{
		StartCoroutine (StartRequest ());
	}

	IEnumerator StartRequest()
	{
		string url = string.Empty;
		idfa = RONativeBridge.Instance.CallFromUnity ("getIDFA", string.Empty);
		lang = "en";
		plat = "ios";
		plat = "android";
		// Language is cn only for SystemLanguage.Chinese; every other language sends en.
		if (Application.systemLanguage == SystemLanguage.Chinese) {
			lang = "cn";
		}
		url = this.root +"production/getAdSource?device="+idfa+"&appid="+gameId+"&lang="+lang +"&deviceType="+plat;
		Debug.Log ("request from "+url);
		WWW www = new WWW (url);
		yield return www;
		
		if (www.error == null) {
			Debug.Log ("WWW Ok!: " + www.text);
			string content = www.text;
			if (content.Length > 0)
			{
				object parsedData =Json.Deserialize(content);
				// The reply must be a JSON array; only its first element is read, and that element
				// must be an object.
				if (parsedData is List<object>)
				{
					print("is list");
					if ((parsedData as List<object>).Count > 0)
					{
						parsedData = (parsedData as List<object>)[0];
						if (parsedData is Dictionary<string, object>)
						{
							Dictionary<string, object> parsedJson = (Dictionary<string, object>)parsedData;
							object appID = string.Empty;
							if (parsedJson.ContainsKey("appid"))
							{
								// This appid is copied into every install event below, so the
								// commit can send it as sourceid; it stays empty if the key is
								// missing.
								appID = (string)parsedJson["appid"];
							}
							foreach (string type in parsedJson.Keys)
							{
								// Every value of the object that is an array is scanned, whatever
								// its key. Entries without an event key, or with any event other
								// than install, are ignored.
								if (parsedJson[type] is List<object>)
								{
									List<object> events = parsedJson[type] as List<object>;
									foreach(object ob in events)
									{
										if (ob is Dictionary<string,object>)
										{
											var dict = ob as Dictionary<string,object>;
											if (dict.ContainsKey("event"))
											{
												string value = (string)dict["event"];
												if (value == "install")
												{
													print("handle 1 event");
													dict.Add("appid",appID);
													//													the called will be async do not wait for infinite response
													//													here JIA package appid instead of gameid
													StartCoroutine(CommitInstall(dict));
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		} else {
			Debug.Log ("WWW Error: "+ www.error);
		}
	}
	
	IEnumerator CommitInstall(Dictionary<string,object> obj)
	{
		
		if (obj.ContainsKey("awardable"))
		{
			// MiniJSON returns whole numbers as long, hence the unboxing to long before the int
			// cast. Only awardable 1 leads to a commit.
			int awardable = (int)(long)obj["awardable"];
			
			if (awardable == 1)// available
			{
				string appID = (string)obj["appid"];
				string sid = string.Empty;
				int val = 0;
				if (obj.ContainsKey("sid"))
				{
					//order id
					sid =(string)obj["sid"];
				}
				
				if (obj.ContainsKey("value"))
				{
					val = (int)(long)obj["value"];
				}
				// A missing or empty sid stops the commit, while a missing value is sent as 0. The
				// request is sent once, and failure is only logged.
				if (sid.Length >0)
				{
					string commitURL = this.root + "order/commit?device="+idfa+"&appid="+this.gameId+"&sourceid="+appID+"&sid="+sid+"&value="+val;
					WWW www = new WWW (commitURL);
					yield return www;
					
					if (www.error == null) {
						print("post success! "+commitURL);
					} else {
						print("post failed");
					}
				}else
				{
					print ("Failed to commit order,wrong sid or val value");
				}
			}
		}
	}
}
