/*
 * Loads a fixed set of Prism modules after login through a shared static module manager and
 * reports overall success or failure to one caller-supplied callback. The login method stores the
 * callback, fills a semicolon-separated pending list, subscribes the completion handler and
 * requests each load. The handler strikes each finished module from the list. When the list
 * empties or any load fails, it unsubscribes and invokes the callback on a delayed background
 * thread.
 */
using Microsoft.Practices.Prism.Modularity;
using System;
using System.Threading;

namespace Zennolio.Common.LoadModule
{
    public class LoadModule
    {
        /// <summary>
        /// Must be assigned before either public method runs, since both dereference it.
        /// </summary>
        public static IModuleManager moduleManager = null;
        public delegate void LoadModuleCallBack(bool res);
        private static LoadModuleCallBack _callBack = null;


        public static void LoginSuccessLoadModules(LoadModuleCallBack callback)
        {
            _callBack = callback;
            // The list names the same twelve modules requested below. Order is irrelevant because
            // entries are removed by name, and each trailing semicolon lets the handler remove
            // exactly "Name;".
            LoadModules = "Zennolio.Module.App;Zennolio.Module.Theme;Zennolio.Module.Logo;Zennolio.Module.Setting;Zennolio.Module.Oauth;Zennolio.Module.PersonalCenter;Zennolio.Module.Whiteboard;Zennolio.Module.CaptureScreen;Zennolio.Module.Experiment;Zennolio.Module.NewbieGuide;Zennolio.Module.WebDisk;Zennolio.Module.ToolBox;";
            // Subscribed before any load starts so no completion is missed; the handler leaves
            // once it has reported, so each login is reported once.
            moduleManager.LoadModuleCompleted += LoginSuccess_LoadModuleCompleted;
            moduleManager.LoadModule("Zennolio.Module.App");
            moduleManager.LoadModule("Zennolio.Module.Theme");
            moduleManager.LoadModule("Zennolio.Module.Logo");
            moduleManager.LoadModule("Zennolio.Module.Oauth");
            moduleManager.LoadModule("Zennolio.Module.Setting");
            moduleManager.LoadModule("Zennolio.Module.PersonalCenter");
            moduleManager.LoadModule("Zennolio.Module.Whiteboard");
            moduleManager.LoadModule("Zennolio.Module.CaptureScreen");
            moduleManager.LoadModule("Zennolio.Module.Experiment");
            moduleManager.LoadModule("Zennolio.Module.NewbieGuide");
            moduleManager.LoadModule("Zennolio.Module.ToolBox");
            moduleManager.LoadModule("Zennolio.Module.WebDisk");
        }


        /// <summary>
        /// Pending-module list, where the value "false" marks a failed load.
        /// </summary>
        static string LoadModules = string.Empty;
        static void LoginSuccess_LoadModuleCompleted(object sender, LoadModuleCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                // For example, "App;Theme;" becomes "Theme;" when App completes.
                LoadModules = LoadModules.Replace(e.ModuleInfo.ModuleName + ";", "");
            }
            else
            {
                // Overwriting the list means no later success can empty it, so failure wins.
                LoadModules = "false";
            }
            if (string.IsNullOrEmpty(LoadModules))
            {
                moduleManager.LoadModuleCompleted -= LoginSuccess_LoadModuleCompleted;
                Thread thRun = new Thread(() =>
                {
                    // The callback runs 1.5 s later on this background thread, not on the thread
                    // that raised the event.
                    Thread.Sleep(1500);
                    _callBack.Invoke(true);
                });
                thRun.IsBackground = true;
                thRun.Start();
            }
            else if(LoadModules=="false")
            {
                moduleManager.LoadModuleCompleted -= LoginSuccess_LoadModuleCompleted;
                Thread thRun = new Thread(() =>
                {
                    Thread.Sleep(500);
                    _callBack.Invoke(false);
                });
                thRun.IsBackground = true;
                thRun.Start();
            }
        }

        /// <summary>
        /// Loads one module with no callback or completion tracking.
        /// </summary>
        public static void PersonCenterModule()
        {
            moduleManager.LoadModule("Zennolio.Module.PersonalCenter");
        }

    }
}
