/*
 * Wraps a Unity coroutine so it can be paused, resumed or stopped, and reports how it ended. Start
 * runs DoTask on the TaskLauncher singleton. DoTask steps the wrapped enumerator while the running
 * and paused flags allow. TaskEnded then receives true if the enumerator finished, or false if
 * Kill stopped it.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Evolution.Common
{
    public class Task
    {

        #region FIELDS AND PROPERTIES

        bool _isPaused;
        bool _isRunning;
        bool _wasCompleted;
        IEnumerator _coroutine;
        Action<bool> _taskEnded;


        public bool IsPaused
        {
            get { return _isPaused; }
        }

        public bool IsRunning
        {
            get { return _isRunning; }
        }

        public event System.Action<bool> TaskEnded
        {
            add { _taskEnded += value; }
            remove { _taskEnded -= value; }
        }

        #endregion


        #region STATIC METHODS

        public Task(IEnumerator coroutine, bool startImmediately = true)
        {
            _coroutine = coroutine;
            if (startImmediately)
                Start();
        }

        public static Task Create(IEnumerator coroutine, bool startImmediately = true)
        {
            return new Task(coroutine, startImmediately);
        }

        #endregion


        #region PUBLIC METHODS

        public void Start()
        {
            _isRunning = true;
            _isPaused = false;

            // Each call launches a separate DoTask loop over the same enumerator.
            MonoSingleton<TaskLauncher>.Instance.StartCoroutine(DoTask());
        }

        public void Pause()
        {
            _isPaused = true;
        }

        public void Resume()
        {
            _isPaused = false;
        }

        public void Kill()
        {
            // The loop only sees this flag on its next step, so stopping takes effect one step
            // later.
            _isRunning = false;
            _isPaused = false;
            _wasCompleted = false;
        }

        #endregion


        #region COROUTINES

        private IEnumerator DoTask()
        {
            while(_isRunning)
            {
                if (_isPaused)
                {
                    // Waits one frame without advancing the wrapped coroutine.
                    yield return null;
                }
                else
                {
                    if (_coroutine.MoveNext())
                    {
                        // Passes the inner yield value through, so Unity still honors waits such
                        // as WaitForSeconds.
                        yield return _coroutine.Current;
                    }
                    else
                    {
                        _wasCompleted = true;
                        _isRunning = false;
                    }
                }
            }

            // Fires once after the loop exits.
            if (_taskEnded != null)
                _taskEnded(_wasCompleted);
        }

        #endregion
    }
}
