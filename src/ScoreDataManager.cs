/*
 * Stores and shows a top-ten high-score list. DataStorageManager turns the list into JSON and
 * pairs it with a SHA-256 hash of that JSON. It then AES-encrypts the pair and writes it as Base64
 * to save.dat. Load reverses these steps and returns an empty list when the file is missing, fails
 * to decrypt or parse, or has a hash that does not match. ScoreDataManager reads the list on
 * Start, and AddScore merges a new score, keeps the ten highest, saves them and redraws the texts.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using UnityEngine;
using System;
using TMPro;

public class DataStorageManager : MonoBehaviour
{
    public static DataStorageManager Instance;

    public LeaderboardData leaderboardData;

    void Awake()
    {
        // A second instance destroys its whole GameObject, and this one is not kept across scene
        // loads.
        if (Instance==null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Encrypt and Decrypt share these bytes. If either changes, existing save.dat files no longer
    /// decrypt to the saved text.
    /// </summary>
    private byte[] key = Encoding.UTF8.GetBytes("1234567890123456"); // 16 chars
    private byte[] iv = Encoding.UTF8.GetBytes("6543210987654321");  // 16 chars

    public void SaveScores(List<int> scores) // passing score data along with its hash
    {

        leaderboardData = new LeaderboardData(scores);

        string json = JsonUtility.ToJson(leaderboardData);

        // The hash covers only the inner JSON. Load recomputes it the same way and compares the
        // Base64 strings.
        string hash = ComputeHash(json);

        SaveWrapper wrapper = new SaveWrapper()
        {
            json = json,
            hash = hash
        };

        string wrapperJson = JsonUtility.ToJson(wrapper);

        string encrypted = Encrypt(wrapperJson);

        // WriteAllText replaces any earlier file, so the file holds only the latest list.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "save.dat"), encrypted);

        Debug.Log("Secure save written");
    }

    public List<int> Load()
    {
        if (!File.Exists(Path.Combine(Application.persistentDataPath, "save.dat"))) //check if there is any score data.
        {
            return new List<int>();
        }

        string encrypted = File.ReadAllText(Path.Combine(Application.persistentDataPath, "save.dat")); // loads  data.

        SaveWrapper wrapper;
        try
        {
            string decrypted = Decrypt(encrypted); // decrypts

            wrapper = JsonUtility.FromJson<SaveWrapper>(decrypted); // puts files an array of score data and its hash.
        }
        catch (Exception)
        {
            // On a corrupted file, Base64 decoding, the AES padding check or the JSON parse
            // throws. Like a tampered file, it reads as no saved scores.
            Debug.LogWarning("Save file corrupted!");
            return new List<int>();
        }

        string recomputedHash = ComputeHash(wrapper.json);// computes a hash once more from score data loaded.

        if (recomputedHash != wrapper.hash)
        {
            Debug.LogWarning("Save file tampered!");
            return new List<int>();
        }

        LeaderboardData data = JsonUtility.FromJson<LeaderboardData>(wrapper.json);// puts all score data after check in an array.

        Debug.Log("Secure save loaded successfully");

        return data.topScores;
    }

    private string Encrypt(string plainText)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = key;
            aes.IV = iv;

            var encryptor = aes.CreateEncryptor();

            byte[] bytes = Encoding.UTF8.GetBytes(plainText);

            // The whole text is encrypted in one call using the Aes defaults, CBC mode with PKCS7
            // padding, so the bytes are a multiple of 16 before Base64.
            byte[] result = encryptor.TransformFinalBlock(bytes, 0, bytes.Length);

            return Convert.ToBase64String(result);
        }
    }

    private string Decrypt(string cipherText)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = key;
            aes.IV = iv;

            var decryptor = aes.CreateDecryptor();

            byte[] bytes = Convert.FromBase64String(cipherText);

            byte[] result = decryptor.TransformFinalBlock(bytes, 0, bytes.Length);

            return Encoding.UTF8.GetString(result);
        }
    }

    private string ComputeHash(string input)
    {
        using (SHA256 sha = SHA256.Create())
        {
            byte[] bytes = sha.ComputeHash(Encoding.UTF8.GetBytes(input));
            return Convert.ToBase64String(bytes);
        }
    }

}

public class SaveWrapper
{
    public string json;
    public string hash;
}


[System.Serializable]
public class LeaderboardData
{
    public List<int> topScores = new List<int>();
    public LeaderboardData(List<int> newScores)
    {
        // The constructor keeps the caller's list itself, not a copy.
        topScores = newScores;
    }

}

public class ScoreDataManager : MonoBehaviour
{
    private List<int> leaderboardScores = new List<int>();
    public List<TextMeshProUGUI> leaderboardScoreTexts;

    void Start()
    {
        if (DataStorageManager.Instance == null)
        {
            Debug.LogError("DataStorageManager.Instance is null");
            return;
        }

        leaderboardScores = DataStorageManager.Instance.Load();

        RefreshUI();
    }


    public void AddScore(int newScore)
    {
        // The list is reloaded from disk rather than taken from leaderboardScores. If that load
        // returns empty, the new list holds only this score.
        List<int> scores = DataStorageManager.Instance.Load();

        scores.Add(newScore);

        // Sorts from highest to lowest. Saved 500 and 300 plus a new 400 become 500, 400, 300, and
        // past ten entries the lowest are cut.
        scores.Sort((a, b) => b.CompareTo(a));

        if (scores.Count > 10)
            scores.RemoveRange(10, scores.Count - 10);

        DataStorageManager.Instance.SaveScores(scores);

        leaderboardScores = scores;
        foreach (TextMeshProUGUI leaderboardScoreText in leaderboardScoreTexts)
        {
            leaderboardScoreText.enabled = true;
        }
        RefreshUI();

    }

    void RefreshUI()
    {
        for (int i = 0; i < leaderboardScoreTexts.Count; i++)
        {
            if (i < leaderboardScores.Count)
            {
                // Shows the rank and the score padded to eight digits, so rank 1 with 420 reads
                // "1:   00000420".
                leaderboardScoreTexts[i].text = (i + 1).ToString() + ":   " + leaderboardScores[i].ToString("D8");
            }
            else
            {
                leaderboardScoreTexts[i].text = "--------";
            }
        }
    }

    public List<int> GetLeaderboardScores()
    {
        return leaderboardScores;
    }


}
