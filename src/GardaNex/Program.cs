/*
 * Starts the app as a single instance, loads settings from settings.json in the working directory,
 * and runs the main form. A second instance is refused when the named mutex already exists or the
 * temp lock file is already locked. Settings is a shared static that printing reads for the logo,
 * and SaveSettings writes it back as a whole.
 */
using GardaNex.Settings;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Threading;

namespace GardaNex
{
    static class Program
    {
        /// <summary>
        /// Resolved once when the type initializes, so a later change of working directory does not
        /// move the file.
        /// </summary>
        private static readonly string settingsPath = $"{Directory.GetCurrentDirectory()}/settings.json";
        /// <summary>
        /// Created with initial ownership and held in a static field for the life of the process.
        /// </summary>
        static Mutex mutex = null;
        /// <summary>
        /// Locked file held beside the mutex: Mono keeps named mutexes inside one process, so this
        /// lock is what a second process sees.
        /// </summary>
        static FileStream instanceLock = null;
        /// <summary>
        /// Starts with an empty Logo so that code reading Settings.Logo works before settings are
        /// loaded.
        /// </summary>
        public static Settings.Settings Settings = new Settings.Settings() { Logo = new Logo() };

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {

            mutex = new Mutex(true, "GardaNex", out var createdNew);
            // Because of short-circuit evaluation, LockInstance is only tried when the mutex is
            // new.
            if (!createdNew || !LockInstance())
            {
                System.Windows.Forms.MessageBox.Show("Ya hay una instancia de la aplicación ejecutándose.");
                return;
            }

            if (File.Exists(settingsPath))
            {
                var config = File.ReadAllText(settingsPath);
                // An empty file falls back to defaults instead of being deserialized.
                if (!string.IsNullOrEmpty(config))
                {
                    Settings = JsonConvert.DeserializeObject<Settings.Settings>(config);
                }
                else
                {
                    Settings = new Settings.Settings() { Logo = new Logo() };
                }
            }
            else
            {
                Settings = new Settings.Settings() { Logo = new Logo() };
            }


            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
            System.Windows.Forms.Application.Run(new TorvevioPrintManager.Form1());
        }

        /// <summary>
        /// FileShare.ReadWrite lets another process open the file, but locking byte 0 there throws
        /// IOException, which returns false. The stream stays open in instanceLock, so the lock
        /// lasts until exit.
        /// </summary>
        private static bool LockInstance()
        {
            try
            {
                instanceLock = new FileStream(Path.Combine(Path.GetTempPath(), "GardaNex.lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
                instanceLock.Lock(0, 1);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        public static void SaveSettings()
        {
            // Overwrites the file with the whole current Settings.
            var json = JsonConvert.SerializeObject(Settings);
            File.WriteAllText(settingsPath, json);
        }
    }
}
