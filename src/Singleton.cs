/// <summary>
/// Creates one T on first Instance read and returns it after; no locking.
/// </summary>
public class Singleton<T> where T : Singleton<T>, new()
{
  private static T instance;

  public static T Instance
  {
    get
    {
      if (Singleton<T>.instance == null)
      {
        Singleton<T>.instance = new T();
      }

      return Singleton<T>.instance;
    }
  }
}
