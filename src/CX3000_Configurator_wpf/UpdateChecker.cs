using System;
using System.IO;
using System.Net.Http;
using System.Windows;
using CX3000_Configurator_wpf.Resources.Languages;
using Newtonsoft.Json;

/// <summary>
/// Handles checking for and applying updates for the CX3000 Configurator application.
/// Uses a hosted JSON file to determine if a newer version is available, then
/// downloads and runs an MSI installer to update the application.
/// </summary>
public class UpdateChecker
{
    /// <summary>
    /// One shared client serves both the version fetch and the installer download, so its 20 second
    /// timeout applies to both.
    /// </summary>
    private static readonly HttpClient Http = new HttpClient
    {
        Timeout = TimeSpan.FromSeconds(20)
    };

    /// <summary>
    /// URL pointing to a JSON file containing the latest version and installer URL.
    /// Example JSON: { "LatestVersion": "1.2.4.0", "Url": "https://.../Configurator.msi" }
    /// </summary>
    private const string versionInfoPath = "https://downloads.example/CX3000ConfiguratorRelease/releases/latest/download/version.json";


    /// <summary>
    /// Checks the version info JSON for available updates.
    /// </summary>
    /// <returns>An object containing version information, or null if an error occurs.</returns>
    public VersionInfo? CheckForUpdates()
    {
        try
        {
            return JsonConvert.DeserializeObject<VersionInfo>(GetStringFromUrl(versionInfoPath));
        }
        catch (Exception ex)
        {
            MessageBox.Show("Error fetching update info: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            return null;
        }
    }

    /// <summary>
    /// Checks for a new version at startup and notifies the user if an update is available.
    /// </summary>
    public void CheckForUpdatesAndNotifyAutomatic()
    {
        var versionInfo = CheckForUpdates();
        // A failed fetch has already shown its error; a JSON body that deserializes to null also
        // ends here, silently.
        if (versionInfo == null) return;

        var currentVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version ?? new Version(0, 0, 0, 0);
        Version latestVersion;
        try
        {
            // Throws on null, on non-numeric parts, or on fewer than two parts: "1.2" parses but
            // "1" does not.
            latestVersion = new Version(versionInfo.LatestVersion);
        }
        catch
        {
            MessageBox.Show($"Invalid LatestVersion in version.json: '{versionInfo?.LatestVersion}'", "Update Error", MessageBoxButton.OK, MessageBoxImage.Error);
            return;
        }

        if (latestVersion > currentVersion)
        {
            var result = MessageBox.Show($"{AppTranslate.NewVersion} ({versionInfo!.LatestVersion}).\n{AppTranslate.InstallNow}", "Update Available", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes)
            {
                UpdateApplication(versionInfo.Url);
            }
        }
    }

    /// <summary>
    /// Checks for a new version when the "Check for Update" button is clicked and notifies the user.
    /// </summary>
    public void CheckForUpdatesAndNotifyButton()
    {
        try
        {
            // blocking at top level is fine; we're in a command handler on UI thread
            string json = GetStringFromUrl(versionInfoPath);
            // A null result is not checked here; its dereference below lands in the inner catch
            // and shows an empty version.
            var versionInfo = JsonConvert.DeserializeObject<VersionInfo>(json);

            var currentVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version ?? new Version(0, 0, 0, 0);
            Version latestVersion;
            try
            {
                latestVersion = new Version(versionInfo.LatestVersion);
            }
            catch
            {
                MessageBox.Show($"Invalid LatestVersion in version.json: '{versionInfo?.LatestVersion}'", "Update Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            if (latestVersion > currentVersion)
            {
                var result = MessageBox.Show($"{AppTranslate.NewVersion} ({versionInfo!.LatestVersion}).\n{AppTranslate.InstallNow}", "Update Available", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    UpdateApplication(versionInfo.Url);
                }
            }
            else
            {
                MessageBox.Show($"{AppTranslate.NoNewVersion} ({versionInfo!.LatestVersion})", "No update available", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show("Error fetching update info: " + ex.Message, "Update Check Failed", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    /// <summary>
    /// Downloads (if url) the installer MSI and runs it to update the application.
    /// </summary>
    private void UpdateApplication(string installerPathOrUrl)
    {
        try
        {
            // A null or empty Url is not a URI and fails the File.Exists check, so it is reported
            // as not found.
            string localInstaller = installerPathOrUrl;

            // If it's an https URL, download to a temp file first
            if (Uri.TryCreate(installerPathOrUrl, UriKind.Absolute, out var uri) &&
                uri.Scheme.Equals(Uri.UriSchemeHttps, StringComparison.OrdinalIgnoreCase))
            {
                localInstaller = DownloadToTempFile(uri.AbsoluteUri);
            }
            else if (uri != null && uri.Scheme.Equals(Uri.UriSchemeHttp, StringComparison.OrdinalIgnoreCase))
            {
                // Installers are only downloaded over an encrypted, authenticated connection
                throw new InvalidOperationException("Installer URL must use HTTPS.");
            }
            else
            {
                // Local path: make sure it exists
                if (!File.Exists(localInstaller))
                    throw new FileNotFoundException("Installer not found at path.", localInstaller);
            }

            // Log path so you can diagnose issues
            string logPath = Path.Combine(Path.GetTempPath(), "ConfiguratorUpdate.log");

            // /i install | /qb basic UI | /norestart
            string args = $"/i \"{localInstaller}\" /qb /norestart /L*v \"{logPath}\"";

            // If not elevated, start MSI elevated (UAC)
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
            {
                FileName = "msiexec.exe",
                Arguments = args,
                UseShellExecute = true,
                Verb = IsAdministrator() ? string.Empty : "runas"
            });

            // Close app so InstallDir is free
            System.Windows.Application.Current.Shutdown();
        }
        catch (Exception ex)
        {
            // Shutdown is only reached after Process.Start returns, so a declined UAC prompt or
            // missing file keeps the app running.
            MessageBox.Show("Failed to start the installer. Error: " + ex.Message, "Installation Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    private static string GetStringFromUrl(string url)
    {
        // Blocks the calling thread until the response arrives or the client timeout expires.
        return Http.GetStringAsync(url).GetAwaiter().GetResult();
    }

    private static string DownloadToTempFile(string url)
    {
        // A fresh GUID name keeps repeated downloads from colliding, and the file is left in place
        // because msiexec reads it after this process exits.
        string temp = Path.Combine(Path.GetTempPath(), $"Configurator_{Guid.NewGuid():N}.msi");

        // Headers-only completion lets the body stream straight to disk instead of being buffered
        // in memory.
        using var resp = Http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead).GetAwaiter().GetResult();
        // Fails before the temp file is created, so a non-success response leaves no file behind.
        resp.EnsureSuccessStatusCode();

        using var stream = resp.Content.ReadAsStreamAsync().GetAwaiter().GetResult();
        using var fs = new FileStream(temp, FileMode.Create, FileAccess.Write, FileShare.None, 81920, useAsync: false);

        stream.CopyTo(fs);
        return temp;
    }

    private static bool IsAdministrator()
    {
        try
        {
            var id = System.Security.Principal.WindowsIdentity.GetCurrent();
            var principal = new System.Security.Principal.WindowsPrincipal(id);
            return principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);
        }
        catch
        {
            // Any failure to read the identity is treated as not elevated, which makes msiexec
            // start with runas.
            return false;
        }
    }

    /// <summary>
    /// Holds information about the latest version and where to download the installer.
    /// </summary>
    public class VersionInfo
    {
        public string? LatestVersion { get; set; }
        public string? Url { get; set; }
    }
}
