/*
 * Exercises CWDictionary from a constructor and prints the results with Debug.Log. The first block
 * wraps an existing Dictionary, overwrites one key and reads a missing one, then adds, removes and
 * re-adds int keys. The second reads key 0 from four empty CWDictionary instances whose values are
 * list, int, string and nested dictionary. Nothing is asserted, so the output has to be checked in
 * the console.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Script.Utilities;

public class Test_CWDictionary 
{	
	public Test_CWDictionary ()
	{	
		string gotcha = null;
		gotcha = null;
	
		#region Test 1
		Dictionary<string,string> testDic = new Dictionary<string,string>();
		
		testDic["key"] = "testvalue";
		testDic["key2"] = "testvalue2";
		
		CWDictionary<string,string> cwTestDic = new CWDictionary<string,string>( testDic );
		
		cwTestDic["key"] = "abc";
		
		Debug.Log( "CWDictionary | cwTestDic[\"key\"]: " + cwTestDic["key"] );
		Debug.Log( "CWDictionary | cwTestDic[\"key2\"]: " + cwTestDic["key2"] );
		
		
		// Reads a key that was never added, to see whether the indexer gives null where a plain
		// Dictionary would throw KeyNotFoundException.
		if ( cwTestDic["xfactor"] == null )
		{
			Debug.Log( "CWDictionary | cwTestDic[\"xfactor\"] is null!" );
		}
		
		//先用int test
    	CWDictionary<int,string> cwTestDic2 = new CWDictionary<int,string>();

        cwTestDic2[0] = "000";		//先加入0
        cwTestDic2.Add(1, "111");
        cwTestDic2.Add(2, "222");
        cwTestDic2.Remove(1);		//移除1
        cwTestDic2.Remove(3);		//移除3 test
        // Key 2 is already present, so this probes CWDictionary's duplicate Add; a plain
        // Dictionary would throw ArgumentException here.
        cwTestDic2.Add(2, "add-222");	//再加入222

        Debug.Log("CWDictionary | cwTestDic2[0]: " + cwTestDic2[0]);
        // Key 1 was removed above, so this reads a missing int key.
        Debug.Log("CWDictionary | cwTestDic2[1]: " + cwTestDic2[1]);
        Debug.Log("CWDictionary | cwTestDic2[2]: " + cwTestDic2[2]);
        #endregion
        
        #region Test 2
        //有參考到的是會被代表True的,只有用到對應的key才會建立
        
        //沒建立時  	int型別是會返回0,  	string型別是會返回null, 	其它會返回null
        //有建立時  	值以確立代表   	int有東西的話會是 0  	string有東西的話會是 空""

        //所以  int要轉型成string才會是空  【注意】

        CWDictionary<int, List<int>> cwListDic = new CWDictionary<int, List<int>>();
        List<int> testList = cwListDic[0];

        CWDictionary<int, int> cwIntDic = new CWDictionary<int, int>();
        int testInt = System.Convert.ToInt32(cwIntDic[0]);

        CWDictionary<int, string> cwStringDic = new CWDictionary<int, string>();
        string testStr = cwStringDic[0];
        
        CWDictionary<int, Dictionary<int, int>> cwDicDic = new CWDictionary<int, Dictionary<int, int>>();
		Dictionary<int, int> testInnerDic = cwDicDic[0];
        #endregion
        
    }
}
