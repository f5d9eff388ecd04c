/*
 * Persists player settings and progress as separately tagged entries in one encrypted Easy Save 2
 * file, data.es, in the app's persistent data folder. Each setter builds a path of the form
 * root/data.es?encrypt=true&password=...&tag=Name and passes the value to ES2.Save. Its getter
 * rebuilds the same path and reads the value back with ES2.Load of the same type. Getters check
 * ES2.Exists first and catch any exception, falling back to 0, false or an empty string, so
 * callers cannot tell a missing entry from a failed read. A setter and its getter only work
 * together while both use the same tag and value type.
 */
using UnityEngine;
using System;

/// <summary>
/// All working members are static, so callers use the class name directly; the MonoBehaviour base
/// and the empty Start and Update add no behavior.
/// </summary>
public class DataUtil : MonoBehaviour
{
    /// <summary>
    /// A compile-time constant, separate from the CharactorCount entry that SetCharactorCount and
    /// GetCharactorCount store; changing one does not change the other.
    /// </summary>
    public const int CharactorCount = 16;
    
    /// <summary>
    /// Read once, when the class's static fields are initialized, and reused as the folder part of
    /// every path below.
    /// </summary>
    static string rootPath = Application.persistentDataPath;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	



    /// <summary>
    /// Uses the given name itself as the tag, so each name gets its own true or false entry in
    /// data.es. A name equal to a fixed tag such as Score addresses the same entry as that tag.
    /// </summary>
    public static void SaveCharactor(string charactor, bool isCharactor)
    {
        // With name A this gives rootPath/data.es?encrypt=true&password=<global default
        // password>&tag=A; every entry in the file uses that same global password.
        string newFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag={2}", rootPath, ES2GlobalSettings.defaultEncryptionPassword, charactor);
        ES2.Save(isCharactor, newFilePath);
    }


    /// <summary>
    /// Returns the flag that SaveCharactor saved for this name, which only works while this path
    /// matches the one SaveCharactor builds character for character.
    /// </summary>
    public static bool GetCharactor(string charactor)
    {
        string aFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag={2}", rootPath, ES2GlobalSettings.defaultEncryptionPassword, charactor);
        try
        {
            // Checking Exists first means an entry that was never written returns false without
            // reaching Load; any exception from Exists or Load is caught below and also ends in
            // false.
            if (ES2.Exists(aFilePath))
            {
                return ES2.Load<bool>(aFilePath);
            }
        }
        catch (System.Exception e)
        {

        }
        // Reached both when the entry is absent and when reading it threw, so false also covers
        // unreadable data.
        return false;
    }



    /// <summary>
    /// Stored as an int under the fixed tag SelectIndex; a later call overwrites the earlier value.
    /// </summary>
    public static void SetSelectCharactorIndex(int index)
    {
        string newFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=SelectIndex", rootPath, ES2GlobalSettings.defaultEncryptionPassword);
        ES2.Save(index, newFilePath);
    }

    /// <summary>
    /// Returns 0 when nothing was saved, so index 0 doubles as the default selection.
    /// </summary>
    public static int GetSelectCharactorIndex()
    {
        string aFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=SelectIndex", rootPath, ES2GlobalSettings.defaultEncryptionPassword);
        try
        {
            if (ES2.Exists(aFilePath))
            {
                return ES2.Load<int>(aFilePath);
            }
        }
        catch (System.Exception e)
        {

        }
        return 0;
    }



    public static void SetSelectCharactorName(string name)
    {
        string newFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=SelectCharactorName", rootPath, ES2GlobalSettings.defaultEncryptionPassword);
        ES2.Save(name, newFilePath);
    }

    /// <summary>
    /// Returns string.Empty, not null, when no name was saved or the read failed.
    /// </summary>
    public static string GetSelectCharactorName()
    {
        string aFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=SelectCharactorName", rootPath, ES2GlobalSettings.defaultEncryptionPassword);
        try
        {
            if (ES2.Exists(aFilePath))
            {
                return ES2.Load<string>(aFilePath);
            }
        }
        catch (System.Exception e)
        {

        }
        return string.Empty;
    }

	/// <summary>
	/// Writes the gold total under tag TotalGold, a separate entry from SaveGold.
	/// </summary>
	public static void SetTotalGold(int gold)
	{
		string newFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=TotalGold", rootPath, ES2GlobalSettings.defaultEncryptionPassword);
        
		ES2.Save(gold, newFilePath);
	}
	
	public static int GetTotalGold()
	{
		string aFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=TotalGold", rootPath, ES2GlobalSettings.defaultEncryptionPassword);
		try
		{
			if( ES2.Exists(aFilePath))
			{
				return ES2.Load<int>(aFilePath);
			}
		}
		catch (System.Exception e)
		{
			
		}
		return 0;
	}

	/// <summary>
	/// Saved as a long under TotalScore; GetTotalScore reads it with Load&lt;long&gt;, so the two
	/// types stay paired.
	/// </summary>
	public static void SetTotalScore(long score)
	{
		string newFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=TotalScore", rootPath, ES2GlobalSettings.defaultEncryptionPassword);

		ES2.Save(score, newFilePath);
	}
	
	/// <summary>
	/// Returns 0 for a missing or unreadable entry, like the int getters.
	/// </summary>
	public static long GetTotalScore()
	{
		string aFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=TotalScore", rootPath, ES2GlobalSettings.defaultEncryptionPassword);
		try
		{
			if( ES2.Exists(aFilePath))
			{
                return ES2.Load<long>(aFilePath);
			}
		}
		catch (System.Exception e)
		{
			
		}
		return 0;
	}

    /// <summary>
    /// The getter comes before its setter here; it reads the int that SetLight writes under tag
    /// Light and returns 0 if none was saved.
    /// </summary>
    public static int GetLight()
    {
        string aFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=Light", rootPath, ES2GlobalSettings.defaultEncryptionPassword);
        try
        {
            if (ES2.Exists(aFilePath))
            {
                return ES2.Load<int>(aFilePath);
            }
        }
        catch (System.Exception e)
        {

        }
        return 0;
    }

    public static void SetLight(int light)
    {
        string newFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=Light", rootPath, ES2GlobalSettings.defaultEncryptionPassword);

        ES2.Save(light, newFilePath);
    }

	public static void SetTotalGames(int games)
	{
		string newFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=TotalGames", rootPath, ES2GlobalSettings.defaultEncryptionPassword);

		ES2.Save(games, newFilePath);
	}
	
	public static int GetTotalGames()
	{
		string aFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=TotalGames", rootPath, ES2GlobalSettings.defaultEncryptionPassword);
		try
		{
			if( ES2.Exists(aFilePath))
			{
				return ES2.Load<int>(aFilePath);
			}
		}
		catch (System.Exception e)
		{
			
		}
		return 0;
	}

    /// <summary>
    /// Stores a count under tag CharactorCount; the value is saved as passed and is not checked
    /// against the CharactorCount constant.
    /// </summary>
    public static void SetCharactorCount(int charactorCount)
    {
        string newFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=CharactorCount", rootPath, ES2GlobalSettings.defaultEncryptionPassword);

        ES2.Save(charactorCount, newFilePath);
    }

    public static int GetCharactorCount()
    {
        string aFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=CharactorCount", rootPath, ES2GlobalSettings.defaultEncryptionPassword);
        try
        {
            if (ES2.Exists(aFilePath))
            {
                return ES2.Load<int>(aFilePath);
            }
        }
        catch (System.Exception e)
        {

        }
        return 0;
    }

	/// <summary>
	/// SaveGold is a separate entry from TotalGold, so updating one leaves the other unchanged.
	/// </summary>
	public static void SetSaveGold(int gold)
	{
		string newFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=SaveGold", rootPath, ES2GlobalSettings.defaultEncryptionPassword);
        
		ES2.Save(gold, newFilePath);
	}
	
	public static int GetSaveGold()
	{
		string aFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=SaveGold", rootPath, ES2GlobalSettings.defaultEncryptionPassword);
		try
		{
			if( ES2.Exists(aFilePath))
			{
				return ES2.Load<int>(aFilePath);
			}
		}
		catch (System.Exception e)
		{
			
		}
		return 0;
	}
    /// <summary>
    /// Stores the given int as is, with no comparison to the stored value, so any check against the
    /// previous best has to happen before the call.
    /// </summary>
    public static void SetBest(int score)
    {
        string newFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=Best", rootPath, ES2GlobalSettings.defaultEncryptionPassword);

        ES2.Save(score, newFilePath);
    }

    public static int GetBest()
    {
        string aFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=Best", rootPath, ES2GlobalSettings.defaultEncryptionPassword);
        try
        {
            if (ES2.Exists(aFilePath))
            {
                return ES2.Load<int>(aFilePath);
            }
        }
        catch (System.Exception e)
        {

        }
        return 0;
    }
    /// <summary>
    /// Score and Best are separate tags, so writing one leaves the other untouched.
    /// </summary>
    public static void SetScore(int score)
    {
        string newFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=Score", rootPath, ES2GlobalSettings.defaultEncryptionPassword);
       
        ES2.Save(score, newFilePath);
    }

    public static int GetScore()
    {
        string aFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=Score", rootPath, ES2GlobalSettings.defaultEncryptionPassword);
        try
        {
            if (ES2.Exists(aFilePath))
            {
                return ES2.Load<int>(aFilePath);
            }
        }
        catch (System.Exception e)
        {

        }
        return 0;
    }
    /// <summary>
    /// The argument is stored as a plain int under tag Music; GetMusic returns 0 when it was never
    /// saved.
    /// </summary>
    public static void SetMusic(int mute)
    {
		string newFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=Music", rootPath, ES2GlobalSettings.defaultEncryptionPassword);
        
		ES2.Save(mute, newFilePath);
    }

    public static int GetMusic()
    {
		string aFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=Music", rootPath, ES2GlobalSettings.defaultEncryptionPassword);
		try
		{
			if( ES2.Exists(aFilePath))
			{
				return ES2.Load<int>(aFilePath);
			}
		}
		catch (System.Exception e)
		{
			
		}
		return 0;
    }

    /// <summary>
    /// Same pattern as SetMusic but under tag Sound, so the two settings are kept apart.
    /// </summary>
    public static void SetSound(int mute)
    {
        string newFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=Sound", rootPath, ES2GlobalSettings.defaultEncryptionPassword);
        
		ES2.Save(mute, newFilePath);
    }

    public static int GetSound()
    {
        string aFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=Sound", rootPath, ES2GlobalSettings.defaultEncryptionPassword);
		try
		{
			if( ES2.Exists(aFilePath))
			{
				return ES2.Load<int>(aFilePath);
			}
		}
		catch (System.Exception e)
		{
			
		}
		return 0;
    }
    /// <summary>
    /// Int value under tag Ads; GetAds yields 0 before the first save.
    /// </summary>
    public static void SetAds(int ads)
    {
        string newFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=Ads", rootPath, ES2GlobalSettings.defaultEncryptionPassword);
        
		ES2.Save(ads, newFilePath);
    }

    public static int GetAds()
    {
        string aFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=Ads", rootPath, ES2GlobalSettings.defaultEncryptionPassword);
		try
		{
			if( ES2.Exists(aFilePath))
			{
				return ES2.Load<int>(aFilePath);
			}
		}
		catch (System.Exception e)
		{
			
		}
		return 0;
    }
    /// <summary>
    /// Stores the long under tag BarnTime, not AdViewTime; GetAdViewTime reads the same tag, so
    /// renaming it in only one place would make the getter return 0.
    /// </summary>
    public static void SetAdViewTime(long time)
    {
        string newFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=BarnTime", rootPath, ES2GlobalSettings.defaultEncryptionPassword);
        
		ES2.Save(time, newFilePath);
    }

    public static long GetAdViewTime()
    {
        string aFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=BarnTime", rootPath, ES2GlobalSettings.defaultEncryptionPassword);
		try
		{
			if( ES2.Exists(aFilePath))
			{
                return ES2.Load<long>(aFilePath);
			}
		}
		catch (System.Exception e)
		{
			
		}
		return 0;
    }
	/// <summary>
	/// Keeps the price string as given under tag InAppPrice; GetInAppPrice returns string.Empty
	/// until one is saved.
	/// </summary>
	public static void SetInAppPrice(string price)
	{
		string newFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=InAppPrice", rootPath, ES2GlobalSettings.defaultEncryptionPassword);

		ES2.Save(price, newFilePath);
	}
	
	public static string GetInAppPrice()
	{
		string aFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=InAppPrice", rootPath, ES2GlobalSettings.defaultEncryptionPassword);
		try
		{
			if( ES2.Exists(aFilePath))
			{
				return ES2.Load<string>(aFilePath);
			}
		}
		catch (System.Exception e)
		{
			
		}
		return string.Empty;
	}

	/// <summary>
	/// Stores the count as given; any increment has to be done by the caller, reading the current
	/// value with GetShareCount first.
	/// </summary>
	public static void SetShareCount(int count)
	{
		string newFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=ShareCount", rootPath, ES2GlobalSettings.defaultEncryptionPassword);
        
		ES2.Save(count, newFilePath);
	}

	public static int GetShareCount()
	{
		string aFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=ShareCount", rootPath, ES2GlobalSettings.defaultEncryptionPassword);
		try
		{
			if( ES2.Exists(aFilePath))
			{
				return ES2.Load<int>(aFilePath);
			}
		}
		catch (System.Exception e)
		{
			
		}
		return 0;
	}
	
	/// <summary>
	/// Int under tag GoogleLogin; GetGoogleLogin gives 0 until it is first set.
	/// </summary>
	public static void SetGoogleLogin(int login)
	{
		string newFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=GoogleLogin", rootPath, ES2GlobalSettings.defaultEncryptionPassword);
        
		ES2.Save(login, newFilePath);
	}
	
	public static int GetGoogleLogin()
	{
		string aFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=GoogleLogin", rootPath, ES2GlobalSettings.defaultEncryptionPassword);
		try
		{
			if( ES2.Exists(aFilePath))
			{
				return ES2.Load<int>(aFilePath);
			}
		}
		catch (System.Exception e)
		{
			
		}
		return 0;
	}
	
	/// <summary>
	/// Country string under tag Country; GetCountry returns string.Empty when the entry is absent
	/// or unreadable.
	/// </summary>
	public static void SetCountry(string country)
	{
		string newFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=Country", rootPath, ES2GlobalSettings.defaultEncryptionPassword);
        
		ES2.Save(country, newFilePath);
	}
	
	public static string GetCountry()
	{
		string aFilePath = string.Format("{0}/data.es?encrypt=true&password={1}&tag=Country", rootPath, ES2GlobalSettings.defaultEncryptionPassword);
		try
		{
			if( ES2.Exists(aFilePath))
			{
				return ES2.Load<string>(aFilePath);
			}
		}
		catch (System.Exception e)
		{
			
		}
		return string.Empty;
	}
}
