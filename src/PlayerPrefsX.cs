/*
 * Stores arrays and a Vector3 in PlayerPrefs as one joined string per key. Numbers and bools use
 * "|", and strings use a separator that defaults to a newline. Each setter returns false and
 * writes nothing for an empty array, and also returns false if SetString throws. Each getter
 * returns an empty array when the key is absent. The default-taking overloads build a defaultSize
 * array of defaultValue only for a missing key; otherwise they return the stored array at its
 * stored length.
 */
using UnityEngine;
using System;
using System.Text;

public static class PlayerPrefsX
{
    public static bool SetVector3(string key, Vector3 vector)
    {
        // Stored as a three-float array, so GetFloatArray on the same key also reads it.
        return SetFloatArray(key, new[] { vector.x, vector.y, vector.z });
    }

    public static Vector3 GetVector3(string key)
    {
        float[] floatArray = GetFloatArray(key);
        // A missing key gives an empty array, which lands here and returns Vector3.zero.
        if (floatArray.Length < 3)
        {
            return Vector3.zero;
        }

        return new Vector3(floatArray[0], floatArray[1], floatArray[2]);
    }

    public static bool SetBoolArray(string key, params bool[] boolArray)
    {
        if (boolArray.Length == 0)
        {
            return false;
        }

        StringBuilder boolString = new StringBuilder();
        // Every element but the last gets a trailing "|", and the last is appended alone, so no
        // separator ends the string. true, false, true becomes "True|False|True".
        for (int i = 0; i < boolArray.Length - 1; i++)
        {
            boolString.Append(boolArray[i]).Append("|");
        }
        boolString.Append(boolArray[boolArray.Length - 1]);

        try
        {
            PlayerPrefs.SetString(key, boolString.ToString());
        }
        catch (Exception)
        {
            return false;
        }

        return true;
    }

    public static bool[] GetBoolArray(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            string[] stringArray = PlayerPrefs.GetString(key).Split('|');

            bool[] boolResult = new bool[stringArray.Length];
            for (int i = 0; i < stringArray.Length; i++)
            {
                // Convert.ToBoolean accepts the "True" and "False" text written by the setter; any
                // other text throws a FormatException.
                boolResult[i] = Convert.ToBoolean(stringArray[i]);
            }
            return boolResult;
        }

        return new bool[0];
    }

    public static bool[] GetBoolArray(string key, bool defaultValue, int defaultSize)
    {
        if (PlayerPrefs.HasKey(key))
        {
            // A stored array wins even when its length differs from defaultSize.
            return GetBoolArray(key);
        }

        bool[] boolArray = new bool[defaultSize];
        for (int i = 0; i < defaultSize; i++)
        {
            boolArray[i] = defaultValue;
        }
        return boolArray;
    }

    public static bool SetIntArray(string key, params int[] intArray)
    {
        if (intArray.Length == 0)
        {
            return false;
        }

        StringBuilder intString = new StringBuilder();
        // Example: 3, 4, 5 is stored as "3|4|5" and read back by GetIntArray as [3, 4, 5].
        for (int i = 0; i < intArray.Length - 1; i++)
        {
            intString.Append(intArray[i]).Append("|");
        }
        intString.Append(intArray[intArray.Length - 1]);

        try
        {
            PlayerPrefs.SetString(key, intString.ToString());
        }
        catch (Exception)
        {
            return false;
        }

        return true;
    }

    public static int[] GetIntArray(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            string[] stringArray = PlayerPrefs.GetString(key).Split('|');

            int[] intResult = new int[stringArray.Length];
            for (int i = 0; i < stringArray.Length; i++)
            {
                // A piece that is not a whole number throws FormatException; one outside the int
                // range throws OverflowException.
                intResult[i] = Convert.ToInt32(stringArray[i]);
            }
            return intResult;
        }

        return new int[0];
    }

    public static int[] GetIntArray(string key, int defaultValue, int defaultSize)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return GetIntArray(key);
        }

        int[] intArray = new int[defaultSize];
        for (int i = 0; i < defaultSize; i++)
        {
            intArray[i] = defaultValue;
        }
        return intArray;
    }

    public static bool SetFloatArray(string key, params float[] floatArray)
    {
        if (floatArray.Length == 0)
        {
            return false;
        }

        StringBuilder floatString = new StringBuilder();
        for (int i = 0; i < floatArray.Length - 1; i++)
        {
            // StringBuilder.Append(float) and Convert.ToSingle both use the current culture, so
            // writing and reading must run under the same culture settings.
            floatString.Append(floatArray[i]).Append("|");
        }
        floatString.Append(floatArray[floatArray.Length - 1]);

        try
        {
            PlayerPrefs.SetString(key, floatString.ToString());
        }
        catch (Exception)
        {
            return false;
        }

        return true;
    }

    public static float[] GetFloatArray(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            string[] stringArray = PlayerPrefs.GetString(key).Split('|');

            float[] floatResult = new float[stringArray.Length];
            for (int i = 0; i < stringArray.Length; i++)
            {
                floatResult[i] = Convert.ToSingle(stringArray[i]);
            }
            return floatResult;
        }

        return new float[0];
    }

    public static float[] GetFloatArray(string key, float defaultValue, int defaultSize)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return GetFloatArray(key);
        }

        float[] floatArray = new float[defaultSize];
        for (int i = 0; i < defaultSize; i++)
        {
            floatArray[i] = defaultValue;
        }
        return floatArray;
    }

    public static bool SetStringArray(string key, char separator, params string[] stringArray)
    {
        if (stringArray.Length == 0)
        {
            return false;
        }

        try
        {
            // string.Join places the separator only between elements, so ["a","b"] with ',' stores
            // "a,b".
            PlayerPrefs.SetString(key, string.Join(separator.ToString(), stringArray));
        }
        catch (Exception)
        {
            return false;
        }

        return true;
    }

    public static bool SetStringArray(string key, params string[] stringArray)
    {
        // Newline is the default separator, so an element that itself contains a newline is read
        // back as two elements.
        if (!SetStringArray(key, '\n', stringArray))
        {
            return false;
        }
        return true;
    }

    public static string[] GetStringArray(string key, char separator)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetString(key).Split(separator);
        }
        return new string[0];
    }

    public static string[] GetStringArray(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetString(key).Split('\n');
        }
        return new string[0];
    }

    public static string[] GetStringArray(string key, char separator, string defaultValue, int defaultSize)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetString(key).Split(separator);
        }

        // Only reached for a missing key; every slot receives the same defaultValue.
        string[] stringArray = new string[defaultSize];
        for (int i = 0; i < defaultSize; i++)
        {
            stringArray[i] = defaultValue;
        }
        return stringArray;
    }

    public static string[] GetStringArray(string key, string defaultValue, int defaultSize)
    {
        // Matches SetStringArray(key, values) by using the same newline separator.
        return GetStringArray(key, '\n', defaultValue, defaultSize);
    }
}
