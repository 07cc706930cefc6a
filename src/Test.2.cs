using UnityEngine;

/// <summary>
/// Drives its own TweenManager each frame to tweak one object's position separately from sm.
/// </summary>
public class Test : MonoBehaviour
{
    public TweenManager tween;
    public GameObject go;
    
    // Start is called before the first frame update
    void Start()
    {
        tween = new TweenManager();
        tween.init();
        TestA();
    }

    // Update is called once per frame
    void Update()
    {
        tween.Update2(Time.deltaTime);
    }

    void TestA()
    {
        Vector3 t =new Vector3(3, 3, 3);
        tween.AddTweenPos(go.transform, true, t, 3);
    }
}
