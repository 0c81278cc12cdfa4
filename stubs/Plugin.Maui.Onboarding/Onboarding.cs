// Stand-in for Plugin.Maui.Onboarding, which no registry here serves, written from this project's
// calls alone: a tour's steps are shown one at a time on a modal overlay page, each outlining the
// element registered under its target key; completion is kept in Preferences.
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

    /// <summary>Builds a tour; AddStep adds to this builder and returns it.</summary>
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

    /// <summary>Registers the element it is attached to under Key; the latest one wins.</summary>
    public class OnboardingTargetBehavior : Behavior<View>
    {
        private static readonly Dictionary<string, WeakReference<View>> Targets = new();

        public string Key { get; set; } = string.Empty;

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            lock (Targets) Targets[Key] = new WeakReference<View>(bindable);
        }

        internal static View Find(string key)
        {
            lock (Targets) return Targets.TryGetValue(key, out var target) && target.TryGetTarget(out var view) ? view : null;
        }
    }

    /// <summary>Runs tours on an overlay above the current Shell, in its colours.</summary>
    public class OnboardingCoordinator
    {
        public Color TooltipBackgroundColor { get; set; } = Colors.White;
        public Color TooltipBorderColor { get; set; } = Colors.Gray;
        public Color GlowColor { get; set; } = Colors.White;
        public Color ScrimColor { get; set; } = Colors.Black;

        /// <summary>Shows the tour unless completed; ends when it is done or skipped.</summary>
        public async Task StartTourIfNotCompletedAsync(OnboardingTour tour)
        {
            if (OnboardingCompletionStore.IsCompleted(tour.Key)) return;
            var overlay = new OnboardingOverlayPage(this, tour);
            await Shell.Current.Navigation.PushModalAsync(overlay, false);
            await overlay.Finished.Task;
        }
    }

    /// <summary>The scrim page showing one step at a time, its target outlined.</summary>
    public class OnboardingOverlayPage : ContentPage
    {
        private readonly OnboardingTour _tour;
        private readonly Border _highlight;
        private readonly OnboardingTooltipCard _card;
        private int _index;

        internal OnboardingOverlayPage(OnboardingCoordinator coordinator, OnboardingTour tour)
        {
            _tour = tour;
            BackgroundColor = coordinator.ScrimColor;
            _highlight = new Border { Stroke = coordinator.GlowColor, StrokeThickness = 3, HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Start };
            _card = new OnboardingTooltipCard(coordinator, Next, Finish);
            Content = new Grid { Children = { _highlight, _card } };
            ShowStep();
        }

        internal TaskCompletionSource Finished { get; } = new();

        public OnboardingStep CurrentStep => _tour.Steps[_index];

        /// <summary>The element outlined for the current step, or null.</summary>
        public View CurrentTarget { get; private set; }

        private void ShowStep()
        {
            CurrentTarget = OnboardingTargetBehavior.Find(CurrentStep.TargetKey);
            _highlight.IsVisible = CurrentTarget != null;
            // The outline covers the target's bounds on its page.
            double x = 0, y = 0;
            for (var e = CurrentTarget as VisualElement; e is not null and not Page; e = e.Parent as VisualElement) (x, y) = (x + e.X, y + e.Y);
            _highlight.Margin = new Thickness(x, y, 0, 0);
            (_highlight.WidthRequest, _highlight.HeightRequest) = (Math.Max(0, CurrentTarget?.Width ?? 0), Math.Max(0, CurrentTarget?.Height ?? 0));
            _card.Show(CurrentStep, _index == _tour.Steps.Count - 1);
        }

        private void Next()
        {
            if (++_index == _tour.Steps.Count) Finish();
            else ShowStep();
        }

        private async void Finish()
        {
            OnboardingCompletionStore.SetCompleted(_tour.Key, true);
            if (Navigation.ModalStack.LastOrDefault() == this) await Navigation.PopModalAsync(false);
            Finished.TrySetResult();
        }
    }
}

namespace Plugin.Maui.Onboarding.Internals
{
    /// <summary>Keeps which tours were completed, in Preferences.</summary>
    public static class OnboardingCompletionStore
    {
        public static bool IsCompleted(string tourKey) => Preferences.Default.Get("onboarding_" + tourKey, false);

        public static void SetCompleted(string tourKey, bool completed) => Preferences.Default.Set("onboarding_" + tourKey, completed);
    }
}

namespace Plugin.Maui.Onboarding.Views
{
    /// <summary>A step's title and text, with Skip and Next (Done on the last step).</summary>
    public class OnboardingTooltipCard : Border
    {
        public static string NextLabel { get; set; } = "Next";
        public static string DoneLabel { get; set; } = "Done";
        public static string SkipLabel { get; set; } = "Skip";

        private readonly Label _title = new() { FontAttributes = FontAttributes.Bold };
        private readonly Label _description = new();
        private readonly Button _skip = new();
        private readonly Button _next = new();

        internal OnboardingTooltipCard(OnboardingCoordinator coordinator, Action next, Action skip)
        {
            (BackgroundColor, Stroke, StrokeShape, Padding) = (coordinator.TooltipBackgroundColor, coordinator.TooltipBorderColor, new RoundRectangle { CornerRadius = 12 }, 16);
            (WidthRequest, VerticalOptions) = (300, LayoutOptions.End);
            _next.Clicked += (_, _) => next();
            _skip.Clicked += (_, _) => skip();
            Content = new VerticalStackLayout { _title, _description, new HorizontalStackLayout { _skip, _next } };
        }

        internal void Show(OnboardingStep step, bool isLast)
        {
            (_title.Text, _description.Text) = (step.Title, step.Description);
            (_next.Text, _skip.Text) = (isLast ? DoneLabel : NextLabel, SkipLabel);
        }
    }
}
