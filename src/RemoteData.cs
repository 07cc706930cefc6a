/*
 * Plain data holder: a saved-time number and string key-value pairs.
 */
using System.Collections.Generic;

public class RemoteData
{
    public long saveRemoteTime = 0;

    public Dictionary<string,string> additionalData = new Dictionary<string, string>();
}
