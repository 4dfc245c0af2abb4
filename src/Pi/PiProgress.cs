using System;
using System.Collections.Generic;

namespace Pi
{
    /// <summary>
    /// A task that is done once it has completed itself, every child is done and no lock is held.
    /// OnDone fires once.
    /// </summary>
    public class PiProgress
    {
        private readonly object _owner;
        private readonly List<PiProgress> _children = new List<PiProgress>();
        private readonly HashSet<object> _locks = new HashSet<object>();
        private PiProgress _parent;
        private bool _started, _selfCompleted, _done;

        public event Action OnDone;

        public PiProgress(object owner)
        {
            _owner = owner;
        }

        public void Start()
        {
            _started = true;
        }

        public void CompleteSelf()
        {
            _selfCompleted = true;
            Check();
        }

        public void AddChild(PiProgress child)
        {
            child._parent = this;
            _children.Add(child);
        }

        public void Lock(object locker)
        {
            _locks.Add(locker);
        }

        public void Unlock(object locker)
        {
            _locks.Remove(locker);
            Check();
        }

        private void Check()
        {
            if (_done || !_started || !_selfCompleted || _locks.Count > 0) return;
            foreach (var child in _children)
                if (!child._done) return;
            _done = true;
            if (OnDone != null) OnDone();
            if (_parent != null) _parent.Check();
        }
    }
}
