using System.Collections.Generic;
using UnityEngine;

namespace Pi
{
    /// <summary>
    /// A screen of the App: started, paused and resumed by PiApp's stack, holding fragments with a
    /// back stack. The first of Fragments is shown when the activity starts.
    /// </summary>
    public class PiActivity : MonoBehaviour
    {
        public GameObject MainObject;
        public List<PiMonoFragment> Fragments = new List<PiMonoFragment>();

        private readonly List<PiMonoFragment> _attached = new List<PiMonoFragment>();
        private readonly Stack<PiFragmentTransaction> _backStack = new Stack<PiFragmentTransaction>();

        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }

        protected virtual void OnStart()
        {
            if (Fragments.Count > 0) AddFragment(Fragments[0]);
        }

        protected virtual void OnResume() { }
        protected virtual void OnPause() { }

        /// <summary>
        /// The back button goes to the current fragment.
        /// </summary>
        protected virtual void OnBackButton()
        {
            if (_attached.Count > 0) _attached[_attached.Count - 1].OnBackButton();
        }

        internal void Begin()
        {
            OnStart();
            OnResume();
        }

        internal void Pause() { OnPause(); }
        internal void Resume() { OnResume(); }
        internal void BackButton() { OnBackButton(); }

        public void AddFragment(PiMonoFragment fragment)
        {
            fragment.Activity = this;
            _attached.Add(fragment);
            fragment.OnAttach();
        }

        public void RemoveFragment(PiMonoFragment fragment)
        {
            if (_attached.Remove(fragment)) fragment.OnDetach();
        }

        public PiMonoFragment GetFragment(string name)
        {
            return Fragments.Find(f => f.name == name);
        }

        public PiFragmentTransaction StartTransaction()
        {
            return new PiFragmentTransaction(this);
        }

        internal void PushBackStack(PiFragmentTransaction transaction)
        {
            _backStack.Push(transaction);
        }

        /// <summary>
        /// Undoes the last transaction added to the back stack.
        /// </summary>
        public void PopBackStack()
        {
            if (_backStack.Count > 0) _backStack.Pop().Revert();
        }
    }

    public class PiFragmentTransaction
    {
        private readonly PiActivity _activity;
        private readonly List<KeyValuePair<bool, PiMonoFragment>> _ops = new List<KeyValuePair<bool, PiMonoFragment>>();
        private bool _addToBackStack;

        internal PiFragmentTransaction(PiActivity activity)
        {
            _activity = activity;
        }

        public void Add(PiMonoFragment fragment) { _ops.Add(new KeyValuePair<bool, PiMonoFragment>(true, fragment)); }
        public void Remove(PiMonoFragment fragment) { _ops.Add(new KeyValuePair<bool, PiMonoFragment>(false, fragment)); }
        public void AddToBackStack() { _addToBackStack = true; }

        public void Commit()
        {
            foreach (var op in _ops) Apply(op.Key, op.Value);
            if (_addToBackStack) _activity.PushBackStack(this);
        }

        internal void Revert()
        {
            for (int i = _ops.Count - 1; i >= 0; i--) Apply(!_ops[i].Key, _ops[i].Value);
        }

        private void Apply(bool add, PiMonoFragment fragment)
        {
            if (add) _activity.AddFragment(fragment);
            else _activity.RemoveFragment(fragment);
        }
    }
}
