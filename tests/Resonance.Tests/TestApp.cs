using System.IO.Compression;
using CommunityToolkit.Maui.Views;
using Plugin.Maui.Onboarding;
using Plugin.Maui.Onboarding.Views;
using Resonance.Headless;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Resonance.Tests;

// Starts a fresh app for a test and finds what it shows.
internal static class TestApp
{
    // A new app in its own data folder, with the tour that greets its first start skipped.
    public static async Task<HeadlessPlatform> StartAsync(bool skipTour = true)
    {
        var platform = HeadlessPlatform.Start(Path.Combine(Path.GetTempPath(), "resonance-tests", Guid.NewGuid().ToString("N")));
        if (skipTour && Top is OnboardingOverlayPage overlay) await PressAsync(overlay, OnboardingTooltipCard.SkipLabel);
        return platform;
    }

    public static T Get<T>(this HeadlessPlatform platform) => platform.Services.GetRequiredService<T>();

    public static Page Top => Shell.Current.Navigation.ModalStack.LastOrDefault();

    // Waits for what find gives (not null nor false), for things that settle in the background.
    public static async Task<T> WaitForAsync<T>(Func<T> find)
    {
        for (int i = 0; i < 200; i++)
        {
            if (find() is T found && !found.Equals(false)) return found;
            await Task.Delay(25);
        }
        throw new TimeoutException();
    }

    public static Task<T> ModalAsync<T>() where T : Page => WaitForAsync(() => Top as T);

    public static Task<TViewModel> PopupAsync<T, TViewModel>() where T : Popup =>
        WaitForAsync(() => (Top as ContentPage)?.Content is T popup ? (TViewModel)popup.BindingContext : default);

    public static async Task PressAsync(Element root, string text)
    {
        root.GetVisualTreeDescendants().OfType<Button>().First(b => b.Text == text && b.IsVisible).SendClicked();
        await Task.Delay(10);
    }
}

internal static class TestData
{
    // A short WAV file: 8 kHz, 8 bits, mono.
    public static byte[] Wav() =>
        Convert.FromHexString("524946466C06000057415645666D74201000000001000100401F0000401F0000010008006461746148060000").Concat(new byte[1608]).ToArray();

    // A .dmpack holding the manifest and a WAV under each of the files.
    public static MemoryStream Pack(string manifest, params string[] files)
    {
        var stream = new MemoryStream();
        using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
        {
            using (var writer = new StreamWriter(zip.CreateEntry("pack.json").Open())) writer.Write(manifest);
            foreach (string file in files)
                using (var entry = zip.CreateEntry(file).Open()) entry.Write(Wav());
        }
        stream.Position = 0;
        return stream;
    }
}
