/*
 * Drives one global overlay flag across nested or overlapping operations by counting calls. Show
 * raises a depth counter and turns IsLoading on only on the step from 0 to 1. Hide lowers it and
 * turns IsLoading off at zero, so the overlay stays up until every Show is matched. RunAsync pairs
 * the two around an action, hiding even when it throws.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Resonance.Services
{
    /// <summary>
    /// Centralized service managing global application blocking overlays during long asynchronous executions.
    /// </summary>
    public class LoadingService : INotifyPropertyChanged
    {
        /// <summary>
        /// Count of unmatched Show calls; with two overlapping RunAsync calls it reaches 2, and the
        /// first Hide only drops it to 1.
        /// </summary>
        private int _depth;
        private bool _isLoading;

        /// <summary>
        /// Indicates whether the application layout should render the full-screen loading overlay.
        /// </summary>
        public bool IsLoading
        {
            get => _isLoading;
            private set
            {
                if (_isLoading == value) return;
                _isLoading = value;
                OnPropertyChanged();
            }
        }

        public async Task RunAsync(Func<Task> action)
        {
            Show();
            try
            {
                await action();
            }
            finally
            {
                Hide();
            }
        }

        public void Show()
        {
            if (++_depth == 1) IsLoading = true;
        }

        public void Hide()
        {
            // An unmatched Hide is clamped back to zero so a later Show still turns the overlay
            // on.
            if (--_depth <= 0)
            {
                _depth = 0;
                IsLoading = false;
            }
        }
        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        #endregion
    }
}
