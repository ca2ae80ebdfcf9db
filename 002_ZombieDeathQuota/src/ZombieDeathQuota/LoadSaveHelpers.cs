using System;
using System.IO;

namespace ZombieDeathQuota
{
    /// <summary>
    /// The player's profile file: user settings, badges and the levels' records (PlayerSavedSettings, 324 bytes),
    /// kept in the user's local application-data folder: ZombieDeathQuota/ZombieDeathQuota.sav.
    /// No file yet is a new profile.
    /// </summary>
    public static class LoadSaveHelpers
    {
        const string SaveFolderName = "ZombieDeathQuota";
        const string SaveFileName = "ZombieDeathQuota.sav";

        static string GetSaveFilePath()
        {
            // DoNotVerify: the folder may not exist yet (saving makes it)
            string local_app_data = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify);
            return Path.Combine(local_app_data, SaveFolderName, SaveFileName);
        }

        /// <summary>
        /// Reads the profile into saved_settings. With no file, or one that can't be read whole,
        /// it is a new profile (the defaults), and the next save writes a good file.
        /// </summary>
        public static void Load_ZombieDeathQuotaFile(PlayerSavedSettings saved_settings)
        {
            string path = GetSaveFilePath();

            if (!File.Exists(path))
            {
                saved_settings.ClearToDefaults();
                return;
            }

            try
            {
                using (FileStream file_stream = File.OpenRead(path))
                using (BinaryReader reader = new BinaryReader(file_stream))
                {
                    saved_settings.LoadDataFromFile(reader);
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                Console.Error.WriteLine("Could not read the profile " + path + " (" + e.Message + "): starting a new profile.");
                saved_settings.ClearToDefaults();
            }
        }

        /// <summary>
        /// Writes the profile file.
        /// </summary>
        public static void Save_ZombieDeathQuotaFile(PlayerSavedSettings saved_settings)
        {
            string path = GetSaveFilePath();

            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));

                using (FileStream file_stream = File.Create(path))
                using (BinaryWriter writer = new BinaryWriter(file_stream))
                {
                    saved_settings.SaveDataToFile(writer);
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                // the game goes on; the progress is kept in memory until the next save
                Console.Error.WriteLine("Could not save the profile " + path + " (" + e.Message + ").");
            }
        }
    }
}
