/*
 * Exposes a serialized, inspector-editable list of materials for other code.
 */
using System.Collections.Generic;
using Unity.VisualScripting;
using UnityEngine;

public class MaterialManager : MonoBehaviour
{
    public List<Material> lineMats = new List<Material>();
}
