using CommunityToolkit.Maui.Views;
using Plugin.Maui.Onboarding;
using Resonance.Headless;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Resonance.Tests;

/// <summary>Starts a fresh app for a test and finds what it shows.</summary>
internal static class TestApp
{
    /// <summary>A new app in its own data folder, with the tour that greets its first start skipped.</summary>
    public static async Task<HeadlessPlatform> StartAsync(bool skipTours = true)
    {
        var platform = HeadlessPlatform.Start(Path.Combine(Path.GetTempPath(), "resonance-tests", Guid.NewGuid().ToString("N")));
        if (skipTours && platform.Window.Navigation.ModalStack.LastOrDefault() is OnboardingOverlayPage overlay)
            await PressAsync(overlay, Plugin.Maui.Onboarding.Views.OnboardingTooltipCard.SkipLabel);
        return platform;
    }

    public static T Get<T>(this HeadlessPlatform platform) => platform.Services.GetRequiredService<T>();

    /// <summary>Waits until the page on top of the modal stack is a <typeparamref name="T"/>.</summary>
    public static async Task<T> WaitForModalAsync<T>() where T : Page
    {
        for (int i = 0; i < 200; i++)
        {
            if (Shell.Current.Navigation.ModalStack.LastOrDefault() is T page) return page;
            await Task.Delay(25);
        }
        throw new TimeoutException($"No {typeof(T).Name} was shown.");
    }

    /// <summary>Waits for a popup of type <typeparamref name="T"/> and gives it with its view model.</summary>
    public static async Task<(T Popup, TViewModel ViewModel)> WaitForPopupAsync<T, TViewModel>() where T : Popup
    {
        for (int i = 0; i < 200; i++)
        {
            if ((Shell.Current.Navigation.ModalStack.LastOrDefault() as ContentPage)?.Content is T popup)
                return (popup, (TViewModel)popup.BindingContext);
            await Task.Delay(25);
        }
        throw new TimeoutException($"No {typeof(T).Name} was shown.");
    }

    /// <summary>Clicks the button of <paramref name="root"/> that reads <paramref name="text"/>.</summary>
    public static async Task PressAsync(Element root, string text)
    {
        Button button = root.GetVisualTreeDescendants().OfType<Button>().First(b => b.Text == text && b.IsVisible);
        button.SendClicked();
        await Task.Delay(10);
    }

    /// <summary>Waits until <paramref name="condition"/> holds, for things that settle in the background.</summary>
    public static async Task WaitUntilAsync(Func<bool> condition)
    {
        for (int i = 0; i < 200 && !condition(); i++) await Task.Delay(25);
        Assert.True(condition());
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
        int dataLength = 1600;
        writer.Write("RIFF"u8); writer.Write(36 + dataLength); writer.Write("WAVE"u8);
        writer.Write("fmt "u8); writer.Write(16); writer.Write((short)1); writer.Write((short)1);
        writer.Write(8000); writer.Write(16000); writer.Write((short)2); writer.Write((short)16);
        writer.Write("data"u8); writer.Write(dataLength); writer.Write(new byte[dataLength]);
        writer.Flush();
        return stream.ToArray();
    }

    /// <summary>A .dmpack holding <paramref name="manifest"/> and a WAV under each of <paramref name="files"/>.</summary>
    public static MemoryStream Pack(string manifest, params string[] files)
    {
        var stream = new MemoryStream();
        using (var zip = new System.IO.Compression.ZipArchive(stream, System.IO.Compression.ZipArchiveMode.Create, true))
        {
            using (var writer = new StreamWriter(zip.CreateEntry("pack.json").Open())) writer.Write(manifest);
            foreach (string file in files)
                using (var entry = zip.CreateEntry(file).Open()) entry.Write(Wav());
        }
        stream.Position = 0;
        return stream;
    }
}
