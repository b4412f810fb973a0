/*
 * Provides property-change notification for view models. Each SetProperty overload compares old
 * and new values with the default equality comparer and, only when they differ, stores the value
 * and raises PropertyChanged named after the calling member. The generic subclass wraps a model
 * object and converts implicitly back to it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace M2AppDeviceInfo.ViewModels
{
    public class NotificationBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T field, T value,
            [CallerMemberName] string property = null)
        {
            // Equal values return false and raise no event, so assigning 5 over 5 notifies
            // nothing.
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;

            field = value;
            RaisePropertyChanged(property);
            return true;
        }

        /// <summary>
        /// This overload suits values held elsewhere, such as in a wrapped model; DoSet must
        /// perform the assignment itself.
        /// </summary>
        protected bool SetProperty<T>(T currentValue, T newValue, Action DoSet,
            [CallerMemberName] string property = null)
        {
            if (EqualityComparer<T>.Default.Equals(currentValue, newValue)) return false;

            DoSet();
            RaisePropertyChanged(property);
            return true;
        }

        protected void RaisePropertyChanged(string property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }
    }


    public class NotificationBase<T> : NotificationBase where T : class, new()
    {
        protected T This;

        public static implicit operator T(NotificationBase<T> thing)
        {
            return thing.This;
        }

        public NotificationBase(T thing = null)
        {
            // With no argument, a fresh model comes from the new() constraint, so This is never
            // null here.
            This = thing ?? new T();
        }
    }
}
