using System;
using System.Threading;
using System.Windows;

namespace M2AppDeviceInfo
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private const string UniqueEventName = "{A681830E-20CF-4707-BD8E-43D3722CF25D}";
        private const string UniqueMutexName = "{8A1A1828-E9EA-4574-882B-B84856977F54}";
        private EventWaitHandle eventWaitHandle;
        private volatile Mutex mutex; // volatile keyword ensures mutex is reachable

        /// <summary>
        /// App Start
        /// </summary>
        private void OnAppStartup(object sender, StartupEventArgs e)
        {
            bool createdNew;

            // The named mutex is created already owned. createdNew is true only in the first
            // process, which then keeps the mutex for its whole lifetime.
            mutex = new Mutex(true, UniqueMutexName, out createdNew);
            // The auto-reset event is shared by name between processes. Each Set from a second
            // launch wakes the first instance exactly once.
            eventWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset, UniqueEventName);

            if (createdNew) // This is the only instance
            {
                new Thread(() =>
                {
                    // The listener loops for the life of the app. Each signal marshals to the UI
                    // thread, because the window can only be touched from its dispatcher thread.
                    while (eventWaitHandle.WaitOne())
                        Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            ((MainWindow)Current.MainWindow).BringToForeground();
                        }));
                })
                {
                    // Making this a background thread lets the process exit while the thread is
                    // still blocked in WaitOne.
                    IsBackground = true
                }.Start();

                // Create the window...
                MainWindow mwindow = new MainWindow();
                mwindow.Show();
            }
            else // App is already initialized, just notify other instance to come to foreground
            {
                // Set is called before Shutdown so the running instance is signalled before this
                // process exits.
                eventWaitHandle.Set(); // Will trigger the instance already in memory to execute
                Shutdown(); // Cannot use return due to secondary references
            }

        }
    }
}
