/*
 * The other part of LoadingScreen: its construction, with the background thread that loads the
 * given screens and the wait handle it sets when they are all loaded.
 */
using System;
using System.Threading;
using iQualevia.Managers;
using iQualevia.States;

namespace iQualevia.Screens
{
    partial class LoadingScreen
    {
        private LoadingScreen(ScreenManager screenManager, bool loadingIsSlow, GameScreen[] screensToLoad)
            : base(screenManager)
        {
            _loadingIsSlow = loadingIsSlow;
            _screensToLoad = screensToLoad;
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            _backgroundThreadExit = new ManualResetEvent(false);
            _backgroundThread = new Thread(BackgroundWorkerThread) { IsBackground = true };
        }
    }
}
