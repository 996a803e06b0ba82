/*
 * Runs a scripted guide and can also record response lines. StartHelp stores a UI callback,
 * rewinds to step 0, loads the "steps" array from a JSON text asset and pushes the first step.
 * Each later NextStep advances one step and pushes it, and running past the last step stops the
 * guide. Pushing a step splits its "response" string into lines, hands each line to
 * ResponseDelegate.ResponseQueue_Add, then passes the step to the callback. Separately, StartREC,
 * AddLine and StopREC collect lines in memory and write them to a file.
 */
using System.Collections.Generic;
using LitJson;
using System;

namespace MTexasPokerFrame
{
    public class GuideHelper
    {
        /// <summary>
        /// Uses the same double-checked locking as GameContext, so Instance creates at most one
        /// object.
        /// </summary>
        private static volatile GuideHelper instance;
        private static object syncRoot = new Object();
        /// <summary>
        /// Set by StartHelp and called after each pushed step's response lines have been queued.
        /// </summary>
        private System.Action<JsonData> GuideHandle_UI;
        private GuideHelper() { }

        public static GuideHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new GuideHelper();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Filled by AddLine only while recording; StopREC writes it out and then clears it.
        /// </summary>
        private List<string> NewbiGuide_ResponseList = new List<String>();
        private bool isRec = false;

        public bool InGuideHelper { get { return inGuideHelper; } }

        ~GuideHelper()
        {
            instance = null;
        }

        public bool IsREC()
        {
            return isRec;
        }

        public void StartREC()
        {
            isRec = true;
        }

        /// <summary>
        /// Lines passed while recording is off are dropped.
        /// </summary>
        public void AddLine(string str)
        {
            if (isRec)
            {
                NewbiGuide_ResponseList.Add(str);
            }
        }

        /// <summary>
        /// FileMode.Create creates or truncates the file, so each stop overwrites the previous
        /// recording. With nothing recorded, the file is still left empty and recording ends.
        /// </summary>
        public void StopREC()
        {
            string autoFile_path = @"D:\WorkSapce_Unity\MTexasPoker\testFile\testREC.resp";
            if (!System.IO.File.Exists(autoFile_path))
            {
                System.IO.DirectoryInfo di = System.IO.Directory.CreateDirectory(@"D:\WorkSapce_Unity\MTexasPoker\testFile");
            }
            System.IO.FileStream fs = new System.IO.FileStream(@"D:\WorkSapce_Unity\MTexasPoker\testFile\testREC.resp", System.IO.FileMode.Create);
            System.IO.StreamWriter sw = new System.IO.StreamWriter(fs);
            if (NewbiGuide_ResponseList.Count <= 0) { sw.Close(); isRec = false; return; }

            foreach (string line in NewbiGuide_ResponseList)
            {
                // Write adds no separator, so the recorded lines are joined as they stand and must
                // carry their own line breaks.
                sw.Write(line);
            }

            sw.Close();
            NewbiGuide_ResponseList.Clear();
            isRec = false;
        }

        /// <summary>
        /// Hold the steps loaded by ReadFile and the current position within them. Both persist
        /// after StopHelp.
        /// </summary>
        private JsonData OrderList_JsonArray;
        private int currentIndex;

        /// <summary>
        /// Resources.Load returns null when the asset is missing, and reading its text then throws.
        /// The JSON must contain a "steps" entry. The file is reloaded on every StartHelp.
        /// </summary>
        public void ReadFile()
        {
            UnityEngine.TextAsset textAsset = (UnityEngine.TextAsset)UnityEngine.Resources.Load("config/Texas-guiderConfig");
            JsonData jd = LitJson.JsonMapper.ToObject(new LitJson.JsonReader(textAsset.text));
            OrderList_JsonArray = jd["steps"];
        }

        /// <summary>
        /// Logs a warning and returns null when no step array is loaded or the index falls outside
        /// it.
        /// </summary>
        public JsonData getCurrentJson()
        {
            if (OrderList_JsonArray == null || !OrderList_JsonArray.IsArray)
            {
                UnityEngine.Debug.LogWarning("OrderList_JsonArray is null or not array");
                return null;
            }
            if (currentIndex < 0 || currentIndex >= OrderList_JsonArray.Count)
            {
                UnityEngine.Debug.LogWarning("Error currentIndex =" + currentIndex);
                return null;
            }
            UnityEngine.Debug.Log(this.GetType().Name + " currentIndex >>>> " + currentIndex);
            return OrderList_JsonArray[currentIndex];
        }

        /// <summary>
        /// A null json does nothing, not even the callback. For example, a response of "A\r\nB"
        /// splits on '\r' into "A" and "\nB"; the leading '\n' is cut, so "A" and then "B" are
        /// queued in order. The callback runs even when the step has no response.
        /// </summary>
        public void PushResponse(JsonData json)
        {
            if (json != null)
            {
                UnityEngine.Debug.Log(this.GetType().Name + " json >>>> " + json.ToJson());

                string resp = JsonUtil.getStringValue(json, "response");
                if (!string.IsNullOrEmpty(resp))
                {
                    String[] resps = resp.Split('\r');
                    for (int i = 0; i < resps.Length; i++)
                    {
                        String aresp = resps[i];
                        if(aresp.Length>0 &&aresp[0]=='\n' )
                        {
                            aresp = aresp.Substring(1);
                        }
                        UnityEngine.Debug.Log(this.GetType().Name+" PushResponse >>>> " + aresp);
                        ResponseDelegate.Instance.ResponseQueue_Add(aresp);
                    }
                }
                if (GuideHandle_UI != null)
                {
                    GuideHandle_UI(json);
                }
                
            }
        }

        /// <summary>
        /// Ignored unless StartHelp has run and StopHelp has not. With three steps, index 0 moves
        /// to 1 and then 1 to 2. A call at index 2 stops the guide without pushing anything and
        /// leaves the index at 2.
        /// </summary>
        public void NextStep()
        {
            if (!inGuideHelper)
            {
                return;
            }
            if (OrderList_JsonArray == null || !OrderList_JsonArray.IsArray)
            {
                UnityEngine.Debug.LogWarning("OrderList_JsonArray is null or not array");
                return;
            }
            if (currentIndex < OrderList_JsonArray.Count - 1)
            {
                currentIndex++;
            }
            else
            {
                UnityEngine.Debug.LogWarning("currentIndex=" + currentIndex + "  OrderList_JsonArray.Count=" + OrderList_JsonArray.Count);
                StopHelp();
                return;
            }
            PushResponse(getCurrentJson());
        }

        private bool inGuideHelper = false;
        /// <summary>
        /// The callback and flag are set and the index is rewound before the first push, so the
        /// first step already reaches the new callback. Calling this again restarts from step 0.
        /// </summary>
        public void StartHelp(System.Action<JsonData> call)
        {
            GuideHandle_UI = call;
            inGuideHelper = true;
            currentIndex = 0;
            ReadFile();
            PushResponse(getCurrentJson());
        }

        /// <summary>
        /// Only clears the flag. The steps, index and callback remain until the next StartHelp.
        /// </summary>
        public void StopHelp()
        {
            inGuideHelper = false;
        }
    }
}
