// Stand-in for Plugin.Maui.Onboarding, which no registry here serves. Written from this project's
// calls alone: a tour is a list of steps shown one at a time on a modal overlay page, each
// outlining the element registered under its target key, with its completion kept in Preferences.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using Plugin.Maui.Onboarding.Internals;
using Plugin.Maui.Onboarding.Views;

namespace Plugin.Maui.Onboarding
{
    /// <summary>One tooltip of a tour; an empty TargetKey shows the text alone.</summary>
    public class OnboardingStep
    {
        public string TargetKey { get; set; } = string.Empty;
        public string Title { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
    }

    /// <summary>A tour's steps in order, under the key its completion is kept by.</summary>
    public record OnboardingTour(string Key, IReadOnlyList<OnboardingStep> Steps);

    /// <summary>Builds a tour step by step; AddStep adds to this builder and returns it.</summary>
    public class OnboardingTourBuilder
    {
        private readonly List<OnboardingStep> _steps = new();
        private string _key;

        public static OnboardingTourBuilder Create(string key) => new() { _key = key };

        public OnboardingTourBuilder AddStep(OnboardingStep step)
        {
            _steps.Add(step);
            return this;
        }

        public OnboardingTour Build() => new(_key, _steps.ToList());
    }

    /// <summary>Registers the element it is attached to under Key, so a step can outline it.</summary>
    public class OnboardingTargetBehavior : Behavior<View>
    {
        private static readonly Dictionary<string, WeakReference<View>> Targets = new();

        public string Key { get; set; } = string.Empty;

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            // The latest element wins, so a dialog shown again outlines its new controls.
            lock (Targets) Targets[Key] = new WeakReference<View>(bindable);
        }

        internal static View Find(string key)
        {
            lock (Targets)
                return !string.IsNullOrEmpty(key) && Targets.TryGetValue(key, out var target) && target.TryGetTarget(out var view) ? view : null;
        }
    }

    /// <summary>Runs tours on an overlay above the current Shell, in the colours set on it.</summary>
    public class OnboardingCoordinator
    {
        public Color TooltipBackgroundColor { get; set; } = Colors.White;
        public Color TooltipBorderColor { get; set; } = Colors.Gray;
        public Color GlowColor { get; set; } = Colors.White;
        public Color ScrimColor { get; set; } = Color.FromRgba(0, 0, 0, 0.7);

        /// <summary>Shows the tour unless it was completed; the task ends when it is done or skipped.</summary>
        public async Task StartTourIfNotCompletedAsync(OnboardingTour tour)
        {
            if (OnboardingCompletionStore.IsCompleted(tour.Key) || tour.Steps.Count == 0) return;

            var overlay = new OnboardingOverlayPage(this, tour);
            await Shell.Current.Navigation.PushModalAsync(overlay, false);
            await overlay.Finished;
        }
    }

    /// <summary>The scrim page that shows one step at a time and outlines its target.</summary>
    public class OnboardingOverlayPage : ContentPage
    {
        private readonly OnboardingTour _tour;
        private readonly Border _highlight;
        private readonly OnboardingTooltipCard _card;
        private readonly TaskCompletionSource _finished = new();
        private int _index;

        internal OnboardingOverlayPage(OnboardingCoordinator coordinator, OnboardingTour tour)
        {
            _tour = tour;
            BackgroundColor = coordinator.ScrimColor;
            _highlight = new Border
            {
                Stroke = coordinator.GlowColor,
                StrokeThickness = 3,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start
            };
            _card = new OnboardingTooltipCard(coordinator, Next, Finish);
            Content = new Grid { Children = { _highlight, _card } };
            ShowStep();
        }

        internal Task Finished => _finished.Task;

        public OnboardingStep CurrentStep => _tour.Steps[_index];

        /// <summary>The element outlined for the current step, or null when it has none.</summary>
        public View CurrentTarget { get; private set; }

        private void ShowStep()
        {
            CurrentTarget = OnboardingTargetBehavior.Find(CurrentStep.TargetKey);
            _highlight.IsVisible = CurrentTarget != null;
            if (CurrentTarget != null)
            {
                // The outline covers the target's bounds on its page.
                double x = 0, y = 0;
                for (var e = CurrentTarget as VisualElement; e is not null and not Page; e = e.Parent as VisualElement) (x, y) = (x + e.X, y + e.Y);
                _highlight.Margin = new Thickness(x, y, 0, 0);
                (_highlight.WidthRequest, _highlight.HeightRequest) = (Math.Max(0, CurrentTarget.Width), Math.Max(0, CurrentTarget.Height));
            }
            _card.Show(CurrentStep, _index == _tour.Steps.Count - 1);
        }

        private void Next()
        {
            if (_index == _tour.Steps.Count - 1)
            {
                Finish();
                return;
            }
            _index++;
            ShowStep();
        }

        private async void Finish()
        {
            OnboardingCompletionStore.SetCompleted(_tour.Key, true);
            if (Navigation.ModalStack.LastOrDefault() == this)
                await Navigation.PopModalAsync(false);
            _finished.TrySetResult();
        }
    }
}

namespace Plugin.Maui.Onboarding.Internals
{
    /// <summary>Keeps which tours were completed, in Preferences, so they stay done across starts.</summary>
    public static class OnboardingCompletionStore
    {
        private const string Prefix = "onboarding_completed_";

        public static bool IsCompleted(string tourKey) => Preferences.Default.Get(Prefix + tourKey, false);

        public static void SetCompleted(string tourKey, bool completed) => Preferences.Default.Set(Prefix + tourKey, completed);
    }
}

namespace Plugin.Maui.Onboarding.Views
{
    /// <summary>The card with a step's title, text, Skip and Next (Done on the last step).</summary>
    public class OnboardingTooltipCard : Border
    {
        public static string NextLabel { get; set; } = "Next";
        public static string DoneLabel { get; set; } = "Done";
        public static string SkipLabel { get; set; } = "Skip";

        private readonly Label _title = new() { FontAttributes = FontAttributes.Bold };
        private readonly Label _description = new();
        private readonly Button _next = new();
        private readonly Button _skip = new() { BackgroundColor = Colors.Transparent };

        internal OnboardingTooltipCard(OnboardingCoordinator coordinator, Action next, Action skip)
        {
            BackgroundColor = coordinator.TooltipBackgroundColor;
            Stroke = coordinator.TooltipBorderColor;
            StrokeShape = new RoundRectangle { CornerRadius = 12 };
            Padding = 16;
            WidthRequest = 300;
            HorizontalOptions = LayoutOptions.Center;
            VerticalOptions = LayoutOptions.End;
            _next.Clicked += (_, _) => next();
            _skip.Clicked += (_, _) => skip();
            Content = new VerticalStackLayout
            {
                Spacing = 10,
                Children = { _title, _description, new HorizontalStackLayout { Spacing = 10, Children = { _skip, _next } } }
            };
        }

        internal void Show(OnboardingStep step, bool isLast)
        {
            _title.Text = step.Title;
            _description.Text = step.Description;
            _next.Text = isLast ? DoneLabel : NextLabel;
            _skip.Text = SkipLabel;
        }
    }
}
