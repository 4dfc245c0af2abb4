/*
 * Static hub for the runtime. Its static constructor builds the profiler, preference store and
 * service container, then initializes the SMP and app-store modules and registers the built-in
 * TriggerExit console command. Assigning App once loads the PiSetting asset named by
 * App.ConfigFileName. The remaining members forward to private helpers: a name-keyed event bus, a
 * console that picks a registered callback by the command's first word, and a key/value store
 * whose writes notify per-key listeners. Audio and AppStoreTool are fetched from the service
 * container on first use and then cached.
 */
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

namespace Pi {

    /// <summary>
    /// Different with 'G' in SDK-v1, the 'G' in SDK-v2 don't collect MBGs through Find api.
    /// </summary>
    public static class G {
	    public static readonly PiPreference Preference;
        public static readonly PiServiceContainer Services;
        public static readonly PiProfiler Profiler;

        /// <summary>
        /// Static field initializers, including _eventDriven and _console, run before this body, so
        /// the console already exists when SystemInitialize registers commands. Services is
        /// assigned before SystemInitialize, so module code run from there that reads G.Services
        /// sees the container.
        /// </summary>
        static G()
        {
            Profiler = new PiProfiler();
            Preference = new PiPreference();
            Services = new PiServiceContainer();
            SystemInitialize();
        }

		/// <summary>
		/// Stays null until App is assigned, and stays null if the asset fails to load.
		/// </summary>
		public static PiSetting Setting { get; private set;}

		private static PiApp _app;
		/// <summary>
		/// Write-once: the first non-null assignment triggers OnAppCreated, and once App holds a
		/// value any further assignment, even of the same instance, throws PiException.
		/// </summary>
		public static PiApp App {
			get { return _app;}
			set {
                if (_app == null) {
                    _app = value;
                    OnAppCreated();
                } else {
                    throw new PiException ("App instance already created");
                }
			}
		}

        private static void OnAppCreated()
        {
            // Resources.Load returns null when no asset of that name and type exists, which the
            // next check reports by logging instead of throwing.
            Setting = UnityEngine.Resources.Load<PiSetting>(App.ConfigFileName);
            if (Setting == null)
                UnityEngine.Debug.LogError("Can not load Config file: " + App.ConfigFileName + " from Resources folder");
        }

        //---------------------------------------------------------
        #region Event-driven
        /// <summary>
        /// 发送事件.
        /// </summary>
        public static void RaiseEvent(string name, object sender, object args)
        {
            _eventDriven.RaiseEvent(new PiEvent(name, sender, args));
        }

        /// <summary>
        /// 发送事件.
        /// </summary>
        public static void RaiseEvent(string name)
        {
            _eventDriven.RaiseEvent(new PiEvent(name));
        }

        /// <summary>
        /// 添加事件处理器.
        /// </summary>
        public static void AddEventHandler(string name, PiEventHandler handler)
        {
            _eventDriven.AddEventHandler(name, handler);
        }

        /// <summary>
        /// 移除事件处理器.
        /// </summary>
        public static void RemoveEventHandler(string name, PiEventHandler handler)
        {
            _eventDriven.RemoveEventHandler(name, handler);
        }



        /// <summary>
        /// Each event name maps to a list of handlers, kept in the order they were added.
        /// </summary>
        private class EventDriven
        {

            Dictionary<string, List<PiEventHandler>> _handlers = new Dictionary<string, List<PiEventHandler>>();

            public void RaiseEvent(PiEvent e)
            {
                List<PiEventHandler> pieceHandler;
                if (_handlers.TryGetValue(e.Name, out pieceHandler))
                {
                    // Dispatch iterates a snapshot, so a handler may add or remove handlers for
                    // this event without breaking the loop, and such changes take effect from the
                    // next raise. An exception from a handler stops the remaining ones. Names with
                    // no handlers are ignored.
                    var handlers = pieceHandler.ToArray();
                    foreach (var handle in handlers)
                    {
                        handle(e);
                    }
                }
            }

            /// <summary>
            /// The same handler may be added twice and then runs twice per raise.
            /// </summary>
            public void AddEventHandler(string name, PiEventHandler handler)
            {
                List<PiEventHandler> pieceHandler;
                if (_handlers.TryGetValue(name, out pieceHandler))
                {
                    pieceHandler.Add(handler);
                }
                else
                {
                    _handlers[name] = new List<PiEventHandler>();
                    _handlers[name].Add(handler);
                }
            }

            /// <summary>
            /// List.Remove drops only the first matching entry, so a handler added twice needs two
            /// removals, and an emptied list stays in the dictionary.
            /// </summary>
            public void RemoveEventHandler(string name, PiEventHandler handler)
            {
                List<PiEventHandler> pieceHandler;
                if (_handlers.TryGetValue(name, out pieceHandler))
                {
                    pieceHandler.Remove(handler);
                }
            }
        }



        private static EventDriven _eventDriven = new EventDriven();
        #endregion

        //------------------------------------------------------------
        #region Console-System

        /// <summary>
        /// 运行控制台命令.
        /// </summary>
        public static void Exec(string command)
        {
            _console.Exec(command);
        }

        /// <summary>
        /// 运行控制台命令并获取运行结果. 通过Result.IsDone 可判断命令是否运行结束.
        /// </summary>
        public static PiConsoleResult ExecForResult(string command)
        {
            return _console.ExecForResult(command);
        }

        /// <summary>
        /// Signature for commands that report through a PiConsoleResult; such a command sets IsDone
        /// itself when it finishes.
        /// </summary>
        public delegate void CommandExecForResult(PiConsoleResult result);

        public static void RegisterConsoleCommand(string name, CommandExecForResult executioner)
        {
            _console.RegisterCommand(name, executioner);
        }

        public static void RegisterConsoleCommand(string name, Action executioner)
        {
            _console.RegisterCommand(name, executioner);
        }

        public static void UnregisterConsoleCommand(string name)
        {
            UnityEngine.Debug.LogError("UnregisterCommand not yet implemented");
        }

        private class PiConsole
        {
            Dictionary<string, Action> _actions = new Dictionary<string, Action>();
            Dictionary<string, CommandExecForResult> _cmdExecs = new Dictionary<string, CommandExecForResult>();

            public PiConsole()
            { }

            /// <summary>
            /// Only the first word selects the command, and any arguments after it are not passed
            /// to the callback. A null command throws from Trim.
            /// </summary>
            public void Exec(string command)
            {
                string cmdName = GetCommandName(command.Trim());
                Action action;
                CommandExecForResult cmdExec;

                if (_actions.TryGetValue(cmdName, out action))
                {
                    action();
                }
                else if (_cmdExecs.TryGetValue(cmdName, out cmdExec))
                {
                    // This kind of command gets a fresh result that the caller of Exec never sees.
                    cmdExec(new PiConsoleResult());
                }
                else
                {
                    UnityEngine.Debug.LogError("Command [" + cmdName + "] not found");
                }
            }
            public PiConsoleResult ExecForResult(string command)
            {
                var result = new PiConsoleResult();
                string cmdName = GetCommandName(command.Trim());
                Action action;
                CommandExecForResult cmdExec;

                // Registration keeps a name out of both dictionaries at once, so the lookup order
                // never changes which callback runs.
                if (_actions.TryGetValue(cmdName, out action))
                {
                    action();
                    // An Action runs synchronously, so the result is done as soon as it returns.
                    result.IsDone = true;
                }
                else if (_cmdExecs.TryGetValue(cmdName, out cmdExec))
                {
                    // Completion is left to the command, which may set IsDone later; callers poll
                    // it.
                    cmdExec(result);
                }
                else
                {
                    result.Error = true;
                    // Not-found is reported as Error with Code -1 and IsDone true, so pollers stop
                    // waiting.
                    result.Code = -1;
                    result.Message = "Command [" + cmdName + "] not found";
                    result.IsDone = true;
                    UnityEngine.Debug.LogError("Command [" + cmdName + "] not found");
                }
                return result;
            }

            //e.g "reboot 120"
            private string GetCommandName(string command)
            {
                // Splits on the first space only: "reboot 120" gives "reboot". The input is
                // already trimmed, so blank is never 0; with no space the whole string is the
                // name, and tabs are not separators.
                int blank = command.IndexOf(' ');
                if (blank > 0)
                    return command.Substring(0, blank);
                return command;
            }

            public void RegisterCommand(string name, CommandExecForResult executioner)
            {
                // A name already used by either kind of command is rejected with a log, and the
                // first registration stays in place.
                if (_actions.ContainsKey(name) || _cmdExecs.ContainsKey(name))
                {
                    UnityEngine.Debug.LogError("Command name [" + name + "] already existed!");
                    return;
                }
                _cmdExecs[name] = executioner;
            }
            public void RegisterCommand(string name, Action executioner)
            {
                if (_actions.ContainsKey(name) || _cmdExecs.ContainsKey(name))
                {
                    UnityEngine.Debug.LogError("Command name [" + name + "] already existed!");
                    return;
                }
                _actions[name] = executioner;
            }
        }

        private static PiConsole _console = new PiConsole();
        #endregion
        //------------------------------------------------------------

        #region Variables

        private static Dictionary<string, object> _vars = new Dictionary<string, object>();
        /// <summary>
        /// Holds one multicast delegate per key; removing every callback can leave a null entry,
        /// which SetVar checks for.
        /// </summary>
        private static Dictionary<string, Action> _varListeners = new Dictionary<string, Action>();

        /// <summary>
        /// 获取一个KeyValue的值, 注意参数是 Key, 不是 Name.
        /// </summary>
        public static T GetVar<T>(string key)
        {
            // Reading a missing key stores default(T) under it, so a later call with an explicit
            // default returns the stored value instead.
            return GetVar<T>(key, default(T));
        }

        public static void AddVarChangeHandler(string key, Action callback)
        {
            // Callbacks combine into one multicast delegate and run in the order they were added.
            if (_varListeners.ContainsKey(key))
                _varListeners[key] += callback;
            else
                _varListeners[key] = callback;
        }

        public static void RemoveVarChangeHandler(string key, Action callback)
        {
            if (_varListeners.ContainsKey(key))
                _varListeners[key] -= callback;
        }

        public static T GetVar<T>(string key, object defaultValue)
        {
            object v;
            if (_vars.TryGetValue(key, out v))
            {
                // Unboxing needs the exact stored type: an int stored under the key and read as
                // GetVar<long> throws InvalidCastException.
                return (T)v;
            }
            else
            {
                // A miss stores the default without notifying listeners. A null default read as a
                // value type T throws NullReferenceException on the cast.
                _vars[key] = defaultValue;
                return (T)defaultValue;
            }
        }

        public static void SetVar(string key, object value)
        {
            _vars[key] = value;
            // 通知相关监听者.
            Action callback;
            // Listeners run on every SetVar, even when the new value equals the old one.
            if (_varListeners.TryGetValue(key, out callback))
            {
                if (callback != null)
                    callback();
            }
        }


        /// <summary>
        /// 删除掉相应的VAR item
        /// </summary>
        public static void DeleteVar(string key)
        {
            // Neither notifies listeners nor removes them, so a later SetVar on the key still
            // calls them.
            _vars.Remove(key);
        }

        #endregion // Variables

        //----------------------

        /// <summary>
        /// Admob插件运行时对象.
        /// </summary>
        public static AdmobPikachu Admob { get; set;}

        //----------------------

        private static IAudio _audio;
        public static IAudio Audio {
            get{
                // A null service result is not cached, so the container is asked again on every
                // access until it returns one.
                if (_audio == null)
                    _audio = Services.GetService<IAudio>();
                return _audio;
            }
        }

        private static IAppStoreTool _appStoreTool;
        public static IAppStoreTool AppStoreTool {
            get{
                if (_appStoreTool == null)
                    _appStoreTool = Services.GetService<IAppStoreTool>();
                return _appStoreTool;
            }
        }

        //----------------------
        private static void SystemInitialize()
        {
            // 装载中间件. 确定相应的服务可用
            ModuleInvoke();
            // 预设一些console命令
            PreloadConsoleCommand();
        }

        /// <summary>
        /// 众多运行时内部使用的命令. 
        /// </summary>
        private class InternalCommands
        {
            // --------- EventName ----------
            // TriggerExit
            public static void TriggerExit()
            {
                // Handlers of the TriggerExit event receive this started progress as Args; the
                // quit callback is attached only after they have run, and CompleteSelf follows.
                PiProgress progress = new PiProgress(G.App);
                progress.Start();

                G.RaiseEvent("TriggerExit", null, progress);

                progress.OnDone += () =>
                UnityEngine.Application.Quit();

                progress.CompleteSelf();
            }

            private static Action lp;
        }

        private static void PreloadConsoleCommand()
        {
            // TriggerExit is registered as a plain Action, so ExecForResult reports it done as
            // soon as the method returns.
            RegisterConsoleCommand("TriggerExit", InternalCommands.TriggerExit);
        }

        /// <summary>
        /// 装配相关的服务模块
        /// </summary>
        private static void ModuleInvoke()
        {
            new SMPModule ().Initialize ();

            new AppStoreModule().Initialize();

        }
    }

}// namespace Pi
