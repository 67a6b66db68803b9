/*
 * Writes SaveData as indented JSON to one fixed file under the persistent data path, reads it
 * back, and deletes it; HasSave only checks that the file exists.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Статический помощник для сохранения и загрузки файлов сессии игры.
/// Сохранение хранится в Application.persistentDataPath/save.json.
/// </summary>
public static class GameSaveSystem
{
    private static string SavePath => Path.Combine(Application.persistentDataPath, "save.json");

    public static bool HasSave => File.Exists(SavePath);

    public static void Save(SaveData data)
    {
        string json = JsonUtility.ToJson(data, prettyPrint: true);
        // No exception handling here, so a write error reaches the caller.
        File.WriteAllText(SavePath, json);
        Debug.Log("[GameSaveSystem] Игра сохранена: " + SavePath);
    }

    public static SaveData Load()
    {
        if (!HasSave)
        {
            return null;
        }

        // Any read or parse exception becomes null with a warning, so callers only need to test
        // for null.
        try
        {
            string json = File.ReadAllText(SavePath);
            return JsonUtility.FromJson<SaveData>(json);
        }
        catch (System.Exception e)
        {
            Debug.LogWarning("[GameSaveSystem] Ошибка загрузки сохранения: " + e.Message);
            return null;
        }
    }

    public static void Clear()
    {
        if (File.Exists(SavePath))
        {
            File.Delete(SavePath);
        }

        // Logged even when there was no file to delete.
        Debug.Log("[GameSaveSystem] Сохранение удалено.");
    }
}
