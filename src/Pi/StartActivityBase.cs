/*
 * Launcher activity: Start runs a PiProgress, raises StartSceneLoading with that progress, then
 * begins loading NextSceneName with activation held back; OnLoadingComplete releases activation
 * after the progress reports done.
 */
using UnityEngine;

namespace Pi
{
    /// <summary>
    /// 啟動器的Activity
    /// </summary>
    public class StartActivityBase : PiActivity
    {
        /// <summary>
        /// 載入Scene的名稱。
        /// </summary>
        public string NextSceneName;


        protected virtual void Start()
        {
            var progress = new PiProgress(this);
            progress.OnDone += OnLoadingComplete;
            progress.Start();

            G.RaiseEvent("StartSceneLoading", this, progress);

            progress.CompleteSelf();

            _loadLevelAsync = Application.LoadLevelAsync(NextSceneName);
            // The scene keeps loading in the background but does not switch in until
            // OnLoadingComplete sets this true.
            _loadLevelAsync.allowSceneActivation = false;
        }


        AsyncOperation _loadLevelAsync = null;

        /// <summary>
        /// 載入遊戲相關物件
        /// </summary>
        public virtual void OnLoadingComplete()
        {
            _loadLevelAsync.allowSceneActivation = true;
        }
    }

}
