// The headless start command: opens the app and prints its shell's tabs and current page.
using Resonance.Headless;

string dataFolder = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "Resonance");
HeadlessPlatform platform = HeadlessPlatform.Start(dataFolder);
var shell = (Shell)platform.Window.Page;
foreach (ShellContent tab in shell.Items.SelectMany(item => item.Items).SelectMany(section => section.Items))
    Console.WriteLine($"Tab: {tab.Title}");
Console.WriteLine($"Current page: {shell.CurrentItem.CurrentItem.CurrentItem.Content?.GetType().Name}");
if (shell.Navigation.ModalStack.Count > 0)
    Console.WriteLine($"Shown over it: {shell.Navigation.ModalStack[^1].GetType().Name}");
