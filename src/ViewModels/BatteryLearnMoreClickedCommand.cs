using System;
using System.Windows.Input;

namespace M2AppDeviceInfo.ViewModels
{
    /// <summary>
    /// This class implements the behavior to be triggered when clicking the learn more hyperlink.
    /// </summary>
    public class BatteryLearnMoreClickedCommand : ICommand
    {
        //Instantiate reference to DeviceInfoViewModel object.
        private DeviceInfoViewModel deviceInfoViewModel;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="deviceInfoViewModel">deviceInfoViewModel.</param>
        public BatteryLearnMoreClickedCommand(DeviceInfoViewModel deviceInfoViewModel)
        {
            this.deviceInfoViewModel = deviceInfoViewModel;
        }

        /// <summary>
        /// Detecs changes in CanExecuteChanged.(This is the baseclass interface that is associated with a Model-View-ViewModel (MVVM) design pattern, 
        /// which in this case it would need to wait for a data update to complete and do a callback with a PropertyChanged event)
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// This method returns whether an action is allowed.
        /// </summary>
        /// <param name="parameter">signal.</param>
        public bool CanExecute(object parameter)
        {
            // Always returns true, so the hyperlinks are always enabled and CanExecuteChanged
            // never needs to be raised.
            return true;
        }

        /// <summary>
        /// This method defines the action to be used when the learn more hyperlink is clicked.
        /// </summary>
        /// <param name="parameter">signal.</param>
        public void Execute(object parameter)
        {
            // The parameter is ignored, so both battery links open the same page. On .NET
            // Framework, Process.Start with a URL goes through the shell and opens the default
            // browser.
            System.Diagnostics.Process.Start("https://devicevendor.example/batteryMesa3");
        }
    }
}
