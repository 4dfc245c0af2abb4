using System.Collections.Generic;
using UnityEngine;

namespace Pi
{
    /// <summary>
    /// The App behaviour: sets G.App, survives scene loads and keeps the activity stack. The scene's
    /// own activity is started when its scene loads; popups are pushed over it by prefab name.
    /// </summary>
    public class PiApp : MonoBehaviour
    {
        /// <summary>
        /// Name of the PiSetting asset in Resources.
        /// </summary>
        public string ConfigFileName = "PiSetting";

        private readonly List<PiActivity> _activities = new List<PiActivity>();

        private void Awake()
        {
            // A second App (the Start scene loaded again) gives way to the first.
            if (G.App != null && G.App != this)
            {
                Destroy(gameObject);
                return;
            }
            G.App = this;
            DontDestroyOnLoad(gameObject);
        }

        private void Start()
        {
            StartSceneActivity();
        }

        private void OnLevelWasLoaded(int level)
        {
            StartSceneActivity();
        }

        private void StartSceneActivity()
        {
            _activities.Clear();
            var activity = FindObjectOfType<PiActivity>();
            if (activity != null) Push(activity);
        }

        public void PushActivity(string name)
        {
            var go = (GameObject)Instantiate(Resources.Load<GameObject>(name));
            Push(go.GetComponent<PiActivity>());
        }

        private void Push(PiActivity activity)
        {
            if (_activities.Count > 0) _activities[_activities.Count - 1].Pause();
            _activities.Add(activity);
            activity.Begin();
        }

        public void PopActivity()
        {
            if (_activities.Count == 0) return;
            var top = _activities[_activities.Count - 1];
            _activities.RemoveAt(_activities.Count - 1);
            top.Pause();
            Destroy(top.gameObject);
            if (_activities.Count > 0) _activities[_activities.Count - 1].Resume();
        }

        public T GetActivity<T>() where T : PiActivity
        {
            foreach (var activity in _activities)
                if (activity is T) return (T)activity;
            return null;
        }

        private void Update()
        {
            // The Escape key is Android's back button.
            if (Input.GetKeyDown(KeyCode.Escape) && _activities.Count > 0)
                _activities[_activities.Count - 1].BackButton();
        }
    }
}
