using System.IO.Compression;
using CommunityToolkit.Maui.Views;
using Plugin.Maui.Onboarding;
using Plugin.Maui.Onboarding.Views;
using Resonance.Headless;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Resonance.Tests;

/// <summary>Starts a fresh app for a test and finds what it shows.</summary>
internal static class TestApp
{
    /// <summary>A new app in its own data folder, with the tour that greets its first start skipped.</summary>
    public static async Task<HeadlessPlatform> StartAsync(bool skipTour = true)
    {
        var platform = HeadlessPlatform.Start(Path.Combine(Path.GetTempPath(), "resonance-tests", Guid.NewGuid().ToString("N")));
        if (skipTour && Top is OnboardingOverlayPage overlay) await PressAsync(overlay, OnboardingTooltipCard.SkipLabel);
        return platform;
    }

    public static T Get<T>(this HeadlessPlatform platform) => platform.Services.GetRequiredService<T>();

    public static Page Top => Shell.Current.Navigation.ModalStack.LastOrDefault();

    /// <summary>Waits for what <paramref name="find"/> gives, for things that settle in the background.</summary>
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

    /// <summary>Waits for a popup of type <typeparamref name="T"/> and gives its view model.</summary>
    public static Task<TViewModel> PopupAsync<T, TViewModel>() where T : Popup =>
        WaitForAsync(() => (Top as ContentPage)?.Content is T popup ? (TViewModel)popup.BindingContext : default);

    /// <summary>Clicks the visible button of <paramref name="root"/> that reads <paramref name="text"/>.</summary>
    public static async Task PressAsync(Element root, string text)
    {
        root.GetVisualTreeDescendants().OfType<Button>().First(b => b.Text == text && b.IsVisible).SendClicked();
        await Task.Delay(10);
    }
}

/// <summary>Test data made on the fly.</summary>
internal static class TestData
{
    /// <summary>A short silent WAV file.</summary>
    public static byte[] Wav()
    {
        using var stream = new MemoryStream();
        using var writer = new BinaryWriter(stream);
        writer.Write("RIFF"u8); writer.Write(36 + 1600); writer.Write("WAVEfmt "u8); writer.Write(16);
        writer.Write((short)1); writer.Write((short)1); writer.Write(8000); writer.Write(16000);
        writer.Write((short)2); writer.Write((short)16); writer.Write("data"u8); writer.Write(1600); writer.Write(new byte[1600]);
        writer.Flush();
        return stream.ToArray();
    }

    /// <summary>A .dmpack holding <paramref name="manifest"/> and a WAV under each of <paramref name="files"/>.</summary>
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
