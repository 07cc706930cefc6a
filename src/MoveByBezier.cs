/*
 * Moves its object along a quadratic Bezier curve as a chain of straight tweens, one per sampled
 * point. An init method fills a pooled point list and resets the step index, then a step method
 * tweens to one point and calls itself on completion until the list is used up, when it returns
 * the list to the pool and runs the callback. The plain variants tween through sm.tween; the
 * _tween variants drive DOTween directly and keep the running tween in moveTween.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class MoveByBezier : MonoBehaviour
{
  private int linePathCount;
  public System.Collections.Generic.List<Vector3> LinePathPosArr;
  /// <summary>
  /// Index of the point being tweened to; shared by every step method and reset to -1 by each init.
  /// </summary>
  private int itemMoveIndex;
  /// <summary>
  /// Only the _tween step methods use this tween handle.
  /// </summary>
  private Tweener moveTween;
  public float perPointMoveTime;
  private Action cb;

  private void init(Vector3 startPos, Vector3 endPos, Vector3 offsetPos, float alltime,
      int lineCountNum = 8, Action cb = null)
  {
    this.LinePathPosArr = sm.pool.GetListV3();
    this.linePathCount = lineCountNum;
    // Total time is split evenly across segments, for example 1 second over 8 points gives 0.125
    // seconds each.
    this.perPointMoveTime = alltime / lineCountNum;
    this.itemMoveIndex = -1;
    for (int index = 0; index < this.linePathCount; ++index)
    {
      // Samples t = (i + 1) / n, skipping t = 0: with n = 8 the points sit at t 0.125 through 1,
      // so the first segment leaves the current position and the last point is endPos.
      float t = (float)(index + 1) / this.linePathCount;
      this.LinePathPosArr.Add(SMTool.GetBezierPoint(t, startPos, offsetPos, endPos));
    }

    this.cb = cb;
  }

  public void initLocalPos(Vector3 startPos, Vector3 endPos, Vector3 offsetPos, float alltime,
      int lineCountNum = 8,
      Action cb = null)
  {
    this.init(startPos, endPos, offsetPos, alltime, lineCountNum, cb);
    this.itemMoveByParabolaLocal();
  }

  public void initWorldPos(Vector3 startPos, Vector3 endPos, Vector3 offsetPos, float alltime,
      int lineCountNum = 8,
      Action cb = null)
  {
    this.init(startPos, endPos, offsetPos, alltime, lineCountNum, cb);
    this.itemMoveByParabolaWorld();
  }

  /// <summary>
  /// itemMoveIndex starts at -1 and is incremented before use, so the first segment goes toward
  /// point 0.
  /// </summary>
  private void itemMoveByParabolaLocal()
  {
    ++this.itemMoveIndex;
    // The end check runs before indexing, so an empty list finishes at once and goes straight to
    // release and callback; one point is one segment.
    if (this.itemMoveIndex >= this.LinePathPosArr.Count)
    {
      // The list goes back to the pool before the callback, so the callback must not read
      // LinePathPosArr.
      sm.pool.ReleaseListV3(this.LinePathPosArr);
      if (this.cb != null)
      {
        this.cb();
      }
    }
    else
    {
      sm.tween.AddTweenPos(this.transform, true, this.LinePathPosArr[this.itemMoveIndex],
          this.perPointMoveTime,
          () => this.itemMoveByParabolaLocal());
    }
  }

  private void itemMoveByParabolaWorld()
  {
    ++this.itemMoveIndex;
    if (this.itemMoveIndex >= this.LinePathPosArr.Count)
    {
      sm.pool.ReleaseListV3(this.LinePathPosArr);
      if (this.cb != null)
      {
        this.cb();
      }
    }
    else
    {
      sm.tween.AddTweenPos(this.transform, false, this.LinePathPosArr[this.itemMoveIndex],
          this.perPointMoveTime,
          () => this.itemMoveByParabolaWorld());
    }
  }

  /// <summary>
  /// Same setup as init; only the step methods it is paired with differ.
  /// </summary>
  private void init_tween(Vector3 startPos, Vector3 endPos, Vector3 offsetPos,
      float alltime, int lineCountNum = 8, Action cb = null)
  {
    LinePathPosArr = sm.pool.GetListV3();
    linePathCount = lineCountNum;
    perPointMoveTime = alltime / lineCountNum;
    itemMoveIndex = -1;
    for (int index = 0; index < linePathCount; ++index)
    {
      float t = (float)(index + 1) / linePathCount;
      LinePathPosArr.Add(SMTool.GetBezierPoint(t, startPos, offsetPos, endPos));
    }

    this.cb = cb;
  }

  public void initLocalPos_tween(Vector3 startPos, Vector3 endPos, Vector3 offsetPos,
      float alltime, int lineCountNum = 8, Action cb = null)
  {
    init_tween(startPos, endPos, offsetPos, alltime, lineCountNum, cb);
    itemMoveByParabolaLocal_tween();
  }

  public void initWorldPos_tween(Vector3 startPos, Vector3 endPos, Vector3 offsetPos,
      float alltime, int lineCountNum = 8, Action cb = null)
  {
    init_tween(startPos, endPos, offsetPos, alltime, lineCountNum, cb);
    itemMoveByParabolaWorld_tween();
  }

  /// <summary>
  /// Local variant: targets are reached with DOLocalMove, so the points are read as positions
  /// relative to the parent.
  /// </summary>
  private void itemMoveByParabolaLocal_tween()
  {
    ++this.itemMoveIndex;
    if (this.itemMoveIndex >= this.LinePathPosArr.Count)
    {
      sm.pool.ReleaseListV3(this.LinePathPosArr);
      this.cb?.Invoke();
    }
    else
    {
      if (this.moveTween != null)
      {
        this.moveTween.Kill();
        this.moveTween = null;
      }

      // Linear ease gives each segment constant speed, so no slowing shows at the joins between
      // segments.
      this.moveTween = this.transform.DOLocalMove(this.LinePathPosArr[this.itemMoveIndex],
              this.perPointMoveTime)
          .SetEase(Ease.Linear)
          .OnComplete(() => this.itemMoveByParabolaLocal_tween());
    }
  }

  private void itemMoveByParabolaWorld_tween()
  {
    ++this.itemMoveIndex;
    if (this.itemMoveIndex >= this.LinePathPosArr.Count)
    {
      sm.pool.ReleaseListV3(this.LinePathPosArr);
      this.cb?.Invoke();
    }
    else
    {
      // As in the local version, a tween still running is killed before the next starts.
      if (this.moveTween != null)
      {
        this.moveTween.Kill();
        this.moveTween = null;
      }

      this.moveTween = this.transform.DOMove(this.LinePathPosArr[this.itemMoveIndex],
              this.perPointMoveTime)
          .SetEase(Ease.Linear)
          .OnComplete(() => this.itemMoveByParabolaWorld_tween());
    }
  }
}
