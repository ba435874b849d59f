/*
 * Test behaviour that downloads a zipped asset bundle and places its model in the scene. Clicking
 * the on-screen button queues the download. OnDownloadCall reports progress and, once the archive
 * is unzipped, stores the task info in citem and runs loadfromfile, which instantiates the
 * bundle's prefab and then unloads the bundle. loadLoom and loadasset are other loaders that read
 * the same citem, so they need a finished download first. Start and OnDestroy pair the
 * screen-capture registration, and count(Step) is a separate recursive search over a beer-exchange
 * puzzle.
 */
using SUIFW;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;


public class TestLoad : MonoBehaviour
{
    /// <summary>
    /// One state in the exchange search. roadmap records each exchange taken ("-1" money, "-2"
    /// bottles, "-3" caps), and roadmap2 records money_bottle_cap as left after each purchase.
    /// </summary>
    private class Step
    {
        public int money;
        public int beerCount;
        public int beerBottle;//空瓶
        public int beerCover;//瓶盖
        public string roadmap;
        public int stepCount;
        public string roadmap2;
        public Step(int _m, int _beerCount, int _beerBottle, int _beerCover,string _roadmap,int _step,string _roadmap2)
        {
            money = _m;
            beerCount = _beerCount;
            beerBottle = _beerBottle;
            beerCover = _beerCover;
            roadmap = _roadmap;
            stepCount = _step;
            roadmap2 = _roadmap2;
        }

        /// <summary>
        /// Copies every field so that sibling branches of the search can change their own state
        /// without touching the parent's.
        /// </summary>
        public Step NewStep()
        {
           return new Step(money, beerCount, beerBottle, beerCover, roadmap, stepCount,roadmap2);
        }

        public void Log()
        {
            Debug.Log(" 啤酒：" + beerCount + "  瓶盖："+ beerCover + "  空瓶："+ beerBottle + "  剩余钱: "+money + "\n步数："+ stepCount 
                + "   roadmap: "+ roadmap+"\n"+roadmap2);
        }


        /// <summary>
        /// Costs 2 money and logs the state before buyNewOne adds the bottle and cap. For example,
        /// 10_0_0 appends "（8_0_0)". When under 2, it returns false and changes nothing.
        /// </summary>
        public bool buyABeerWithMoney()
        {
            if (money >= 2)
            {
                money -= 2;
                roadmap += "-1";
                roadmap2 = roadmap2 + "（" + money + "_" + beerBottle + "_" + beerCover + ")";
                stepCount++;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Two empty bottles buy one beer; the same logging and false-on-shortfall rules as
        /// buyABeerWithMoney apply.
        /// </summary>
        public bool buyABeerWithBottle()
        {
            if (beerBottle >= 2)
            {
                beerBottle -= 2;
                roadmap += "-2";
                roadmap2 = roadmap2 + "（" + money + "_" + beerBottle + "_" + beerCover + ")";
                stepCount++;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Four caps buy one beer.
        /// </summary>
        public bool buyABeerWithCover()
        {
            if (beerCover >= 4)
            {
                beerCover -= 4;
                roadmap += "-3";
                roadmap2 = roadmap2 + "（" + money + "_" + beerBottle + "_" + beerCover + ")";
                stepCount++;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Drinking the bought beer yields one more bottle and one more cap, which later exchanges
        /// can spend.
        /// </summary>
        public void buyNewOne()
        {
            beerCount++;
            beerBottle++;
            beerCover++;
        }
    }
    /// <summary>
    /// Number of terminal states count(Step) has reached; it is never reset here, so repeated
    /// searches accumulate.
    /// </summary>
    int mcount;
    string url = "http://assets.example/ShareFiles/3d_resources/Zips/DrBed002.zip";
    /// <summary>
    /// Last task reported to OnDownloadCall; the loaders build file paths from its folderPath.
    /// </summary>
    TaskItemInfo citem;
    private delegate void loadSomething(bool success);
    private delegate void didload(bool success);
    private delegate void didcount(bool success);


    // Use this for initialization
    void Start()
    {
        JJManager<SysConfigManager>.Instance.RegisterScreenCapture(OnScreenCapture);
    }

    private void OnScreenCapture()
    {
        BoxLog.debug("...OnScreenCapture");
        JJTools.CaptureScreen(delegate (Texture2D txt)
        {
        }, true);
    }

    private void OnDestroy()
    {
        JJManager<SysConfigManager>.Instance.UnRegisterScreenCapture();
    }

    /// <summary>
    /// Starts didLoad, so call fires about half a second later with whatever count(didcount)
    /// reports, which is always false.
    /// </summary>
    void load(loadSomething call)
    {
        StartCoroutine(didLoad((bool success) => {
            call(success);
        }));
    }

    IEnumerator didLoad(didload call)
    {
        yield return new WaitForSeconds(0.5f);
        count((bool success) => {
            call(success);
        });
    }

    void count(didcount call)
    {
        call(false);
    }

    /// <summary>
    /// Depth-first walk over every order of exchanges. A state is terminal when no exchange is
    /// affordable: caps under 4, bottles under 2 and money under 2. Each terminal path adds one to
    /// mcount and logs, so different orders that end in the same state are counted separately. For
    /// example, money 2 with nothing else allows only the money branch, leading to 0_1_1 with one
    /// beer, which is terminal: mcount +1.
    /// </summary>
    void count(Step step)
    {
        if (step.beerCover < 4 && step.beerBottle < 2 && step.money < 2)
        {
            mcount += 1;
            step.Log();
            return;
        }
        // Tries bottles (i == 0), then caps (i == 1), then money (i == 2). Each iteration buys on
        // a fresh copy of the state it was given, so every exchange starts from that same state.
        Step origin = step;
        for (int i = 0; i < 3; i++)
        {
            step = origin.NewStep();
            if (i == 2)
            {
                if(step.buyABeerWithMoney())
                {
                    step.buyNewOne();
                    count(new Step(step.money, step.beerCount, step.beerBottle, step.beerCover, step.roadmap, step.stepCount, step.roadmap2));
                }
            }
            else if (i == 0)
            {
                if (step.buyABeerWithBottle())
                {
                    step.buyNewOne();
                    count(new Step(step.money, step.beerCount, step.beerBottle, step.beerCover, step.roadmap, step.stepCount, step.roadmap2));
                }
            }
            else if (i == 1)
            {
                if (step.buyABeerWithCover())
                {
                    step.buyNewOne();
                    count(new Step(step.money, step.beerCount, step.beerBottle, step.beerCover, step.roadmap, step.stepCount, step.roadmap2));
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// GUI.Button is true only for the click event, and each click queues another download.
    /// </summary>
    void OnGUI()
    {
        bool res = GUI.Button(new Rect(10, 200, 400, 160), "load");
        if (res)
        {
            DownLoadAsset();

        }
    }
    void DownLoadAsset()
    {
        //首先调用物理层进行下载，并传入回调监听
        JJAbstract<JJNetWork>.Instance.AddDownloadTask(url, OnDownloadCall);
    }

    //下载返回
    void OnDownloadCall(TaskItemInfo item)
    {
        citem = item;
        BoxLog.debug("status " + item.status);
        if (item.status == TaskItemInfo.STATUS_DOWNLOADING)
        {
            // Scales progress by 100 and truncates, so 0.456 shows as 45.
            UIController.Instance.showProgress((int)(item.progress * 100), false);
        }
        if (item.status == TaskItemInfo.STATUS_UNZIPPED)
        {
            // Shows 100 with the true flag before loading, since the unzipped files are now on
            // disk.
            UIController.Instance.showProgress(100,true);

            StartCoroutine(loadfromfile());
        }
    }

    /// <summary>
    /// Reads the bundle bytes on a worker thread, then queues logging and initialObj onto the main
    /// thread for the Unity calls. initialObj is queued only after ReadAllBytes returns, so bts is
    /// filled by the time it runs.
    /// </summary>
    void loadLoom()
    {
        Loom.StartSingleThread(() =>
        {
            Loom.DispatchToMainThread(() =>
            {
                Debug.Log("loadAssets  " + Time.time);
            });
            bts = File.ReadAllBytes(citem.folderPath + "/drbed002.unity3d");
            Loom.DispatchToMainThread(() =>
            {
                Debug.Log("ReadAllBytes  " + Time.time);
            });
            Loom.DispatchToMainThread(() =>
            {
                Debug.Log("WaitForNextFrame  " + Time.time);
            });
            Loom.DispatchToMainThread(() =>
            {
                initialObj();
            });
        }, System.Threading.ThreadPriority.Highest);



    }

    /// <summary>
    /// Builds the bundle from the bytes in bts and places an instance of "drbed002" at (0,0,6),
    /// turned -90 degrees about X. Unload(false) frees the bundle while keeping the loaded prefab
    /// and its instance.
    /// </summary>
    private void initialObj()
    {
        Debug.Log("initialObj  " + Time.time);
        AssetBundle cab = AssetBundle.LoadFromMemory(bts);
        GameObject obj = cab.LoadAsset<GameObject>("drbed002");
        Debug.Log("LoadFromMemory  " + Time.time);
        GameObject tobj = GameObject.Instantiate(obj);
        Debug.Log("Instantiate  " + Time.time);
        tobj.transform.position = new Vector3(0, 0, 6);
        tobj.transform.localEulerAngles = new Vector3(-90, 0, 0);

        cab.Unload(false);
    }



    byte[] bts;

    /// <summary>
    /// LoadFromFile already loads synchronously, so the yield only resumes the coroutine on a later
    /// frame before the prefab is taken out of the bundle.
    /// </summary>
    IEnumerator loadfromfile()
    {
        Debug.Log("initialObj  " + Time.time);
        string url = citem.folderPath + "/drbed002.unity3d";
        AssetBundle bundle = AssetBundle.LoadFromFile(url);
        yield return bundle;
        GameObject obj = bundle.LoadAsset<GameObject>("drbed002");
        Debug.Log("LoadFromMemory  " + Time.time);
        GameObject tobj = GameObject.Instantiate(obj);
        Debug.Log("Instantiate  " + Time.time);
        tobj.transform.position = new Vector3(0, 0, 6);
        tobj.transform.localEulerAngles = new Vector3(-90, 0, 0);

        bundle.Unload(false);
    }

    IEnumerator loadasset()
    {
        string _url = citem.folderPath + "/rmb.prefab.unity3d";
        if (Application.isEditor)
        {
            _url = "file://" + _url;
        }
        else if (Application.isMobilePlatform || Application.isConsolePlatform)
        {
            _url = "file:///" + _url;
        }

        Debug.Log("url  " + _url + "   " + Time.time);
        // Cache version 0 is passed with the URL, and the bundle is read after the download
        // yields.
        WWW www = WWW.LoadFromCacheOrDownload(_url,0);
        yield return www;

        AssetBundle bundle = www.assetBundle;
        // When no bundle came back, nothing is instantiated.
        if(bundle != null)
        {
            GameObject obj = bundle.LoadAsset<GameObject>("rmb");
            Debug.Log("LoadFromMemory  " + Time.time);
            GameObject tobj = GameObject.Instantiate(obj);
            Debug.Log("Instantiate  " + Time.time);
            tobj.transform.position = new Vector3(0, 0, 6);
            tobj.transform.localEulerAngles = new Vector3(-90, 0, 0);

            bundle.Unload(false);
        }
    }
}
