using System;
using System.Numerics;
using UnityEngine;
using Matrix4x4 = System.Numerics.Matrix4x4;
using Quaternion = System.Numerics.Quaternion;
using Vector3 = UnityEngine.Vector3;

public class SMMath
{
  /// <summary>
  /// Suffixes by powers of 1000, where index k stands for 1000^k. numToStrKM1 offsets into this
  /// table by the unit it is given.
  /// </summary>
  private static string[] NumPostfix = new string[15]
      {
          "",
          "K",
          "M",
          "B",
          "t",
          "q",
          "Q",
          "s",
          "S",
          "o",
          "n",
          "d",
          "U",
          "D",
          "T"
      };

  public static string prefixFill(int num, int length, char _char = '0')
  {
    return num.ToString().PadLeft(length, _char);
  }

  /// <summary>
  /// One decimal by default, e.g. 1500 gives "1.5K" and 2345678 gives "2.3M". Anything from a
  /// million up stays in M.
  /// </summary>
  public static string numToStrKM(int n, int r = 1)
  {
    string str;
    if (n < 1000)
    {
      str = n.ToString();
    }
    else if (n < 1000000)
    {
      str = Math.Round(n / 1000f, r) + "K";
    }
    else
    {
      str = Math.Round(n / 1000000f, r) + "M";
    }

    return str;
  }

  public static string numToStrKM(float n, int r = 1)
  {
    string str;
    if (n < 1000.0)
    {
      str = Math.Round(n, r).ToString();
    }
    else if (n < 1000000.0)
    {
      str = Math.Round(n / 1000f, r) + "K";
    }
    else
    {
      str = Math.Round(n / 1000000f, r) + "M";
    }

    return str;
  }

  /// <summary>
  /// unit sets the starting suffix. With unit "K", 1500 gives "1.5M", because the index is shifted
  /// by one.
  /// </summary>
  public static string numToStrKM1(long n, int r, string unit)
  {
    string str = "";
    int unitIndex = 0;
    // An unknown unit leaves unitIndex at 0, which means no suffix.
    for (int index = 0; index < SMMath.NumPostfix.Length; ++index)
    {
      if (SMMath.NumPostfix[index] == unit)
      {
        unitIndex = index;
        break;
      }
    }

    if (n == 0L)
    {
      str = n.ToString();
    }
    else if (n < 1000L)
    {
      str = n + SMMath.NumPostfix[unitIndex];
    }
    else if (n < 1000000L)
    {
      str = Math.Round(n / 1000f, r) + SMMath.NumPostfix[1 + unitIndex];
    }
    else if (n < 1000000000L)
    {
      str = Math.Round(n / 1000000f, r) + SMMath.NumPostfix[2 + unitIndex];
    }
    else
    {
      // Values of a billion and over are divided as float, so large longs lose precision before
      // rounding. If unit is near the end of the table, 3 + unitIndex can exceed 14 and throw.
      str = Math.Round(n / 1E+09f, r) + SMMath.NumPostfix[3 + unitIndex];
    }

    return str;
  }

  public static int Vector2IntToInt(Vector2Int vector2)
  {
    // Packs a cell into one int. It is unique only while y stays within 0 to 99, e.g. (3, 7) gives
    // 307.
    return vector2.x * 100 + vector2.y;
  }

  /// <summary>
  /// Applies to uv2 the same rotation that turns uv1 into uv1Rotated.
  /// </summary>
  public static Vector3 colRotate(Vector3 uv1, Vector3 uv1Rotated, Vector3 uv2)
  {
    System.Numerics.Vector3 v1 = new System.Numerics.Vector3(uv1.x, uv1.y, uv1.z);
    System.Numerics.Vector3 v1Rotated = new System.Numerics.Vector3(uv1Rotated.x, uv1Rotated.y,
        uv1Rotated.z);
    System.Numerics.Vector3 v =
        new System.Numerics.Vector3(uv2.x, uv2.y, uv2.z);
    Matrix4x4 rotationMatrix = SMMath.CalculateRotationMatrix(v1, v1Rotated);
    System.Numerics.Vector3 vector3 = System.Numerics.Vector3.Transform(v, rotationMatrix);
    return new Vector3(vector3.X, vector3.Y, vector3.Z);
  }

  private static Matrix4x4 CalculateRotationMatrix(System.Numerics.Vector3 v1,
      System.Numerics.Vector3 v1Rotated)
  {
    System.Numerics.Vector3 axis = System.Numerics.Vector3.Cross(v1, v1Rotated);
    // Parallel or zero vectors give no cross product, so Y is used as a fallback axis to avoid
    // normalizing zero.
    if (axis.Length() < float.Epsilon)
    {
      axis = System.Numerics.Vector3.UnitY;
    }

    axis = System.Numerics.Vector3.Normalize(axis);
    // The dot product is divided by both lengths to get the angle between them, clamped to
    // [-1, 1] so rounding on parallel vectors can't leave Acos's range. A zero-length input gives
    // NaN here.
    float angle = (float)Math.Acos(Math.Clamp(System.Numerics.Vector3.Dot(v1, v1Rotated) /
        (v1.Length() * v1Rotated.Length()), -1, 1));
    return Matrix4x4.CreateFromQuaternion(Quaternion.CreateFromAxisAngle(axis, angle));
  }
}
