/*
 * Plays the reward fly-in: up to ten pooled icons burst from a start point and curve along Bezier
 * paths to the gold or diamond label, scaling and fading with a fading shadow on the way. Each
 * icon's finish callback adds its share to curCount, and the arrival that completes the set grants
 * the whole amount to player data.
 */
using System;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

//资源动画
public class SMResAni
{
  private TextMeshProUGUI targetText;
  private Vector3 startPos;
  private Vector3 endPos;
  private int curCount;
  private int addCount;
  private ItemId itemId;

  public void setItemAni(Vector3 startPos, ItemId itemid, int addCount)
  {
    this.startPos = startPos;
    this.itemId = itemid;
    this.addCount = addCount;
    this.collectItem();
  }

  public void setItemAni(Transform startNode, ItemId itemid, int addCount)
  {
    this.startPos = startNode.position;
    this.itemId = itemid;
    this.addCount = addCount;
    this.collectItem();
  }

  private string prefabPath = "";

  /// <summary>
  /// id为物品id
  /// </summary>
  private async void collectItem()
  {
    this.curCount = gm.playerData.ItemCount(this.itemId);
    //得到对应数据表
    com.SelveLia.proto.itemConfig itemdata = gm.tbl.cfg.Getitem((int)this.itemId);

    this.prefabPath = itemdata.pre_name;
    // Only Gold and Diamond set endPos; other ids fly to whatever endPos already holds.
    if (this.itemId == ItemId.Gold)
    {
      this.endPos = sm.ui.panel<GamePanel>().lbl_gold.transform.position;
    }

    if (this.itemId == ItemId.Diamond)
    {
      this.endPos = sm.ui.panel<GamePanel>().lbl_Diamond.transform.position;
    }

    //计算角度
    Vector3 target3 = this.endPos - this.startPos;
    float angel3 = Vector3.Angle(Vector3.up, target3);
    float curAngel3 = 0f;
    // Vector3.Angle is unsigned, so the x test picks the side. A target straight right gives 0,
    // straight up 90 and straight left 180; centerAngle below then aims the control point away
    // from the target (left, down, right), so icons swing back before curving in.
    if (this.startPos.x <= this.endPos.x)
      curAngel3 = 90f - angel3;
    else
      curAngel3 = 90f + angel3;

    int resItemCount = this.addCount;
    // Caps icons at ten; an addCount of zero or less spawns none and grants nothing.
    if (this.addCount > 10)
    {
      resItemCount = 10;
    }

    int count = this.addCount;
    var resItemCountOne = new System.Collections.Generic.List<int>();
    // Gives an equal share to every icon but the last, which is given what is left. For 25 across
    // 10 icons, each of the first 9 gets 2 and the last gets 7. Only curCount uses these shares.
    // The item grant always uses addCount.
    for (int index = 0; index < resItemCount - 1; ++index)
    {
      int num = this.addCount / resItemCount;
      count -= num;
      resItemCountOne.Add(num);
    }

    resItemCountOne.Add(count);
    int curNum = 0;
    bool isaddRes = true;
    for (int i = 0; i < resItemCount; ++i)
    {
      // Each icon waits for its pooled load before the next starts, so icons appear one after
      // another.
      GameObject go = await sm.pool.getUIItem(this.prefabPath);
      go.transform.SetParent(sm.ui.layer_top);
      go.transform.localScale = Vector3.one;
      float centerAngle = -curAngel3 - 90f;
      float angel = SMRand.randFloat(centerAngle - 30f, centerAngle + 30f);
      // The control point sits 7 to 14 units from start (the int range excludes 15), within 30
      // degrees of centerAngle; 0.01745329 converts degrees to radians.
      int r = SMRand.randInt(7, 15);
      float radian = 0.01745329f * angel;
      float offsetX = this.startPos.x + r * Mathf.Sin(radian);
      float offsetY = this.startPos.y + r * Mathf.Cos(radian);
      Vector3 offsetPos = new Vector3(offsetX, offsetY, 0.0f);
      go.transform.position = this.startPos;
      int addcount = resItemCountOne[i];
      // Staggers durations: icon 0 takes 1 second and icon 9 takes 1.27.
      float time = 1f + i * 0.03f;

      //用二阶贝塞尔曲线创建点位，让物体分批飘向UI位置
      MoveByBezier component = go.GetComponent<MoveByBezier>();
      if (component == null)
      {
        component = go.AddComponent<MoveByBezier>();
      }

      component.initWorldPos_tween(this.startPos, this.endPos, offsetPos, time, 10,
          () =>
          {
            this.curCount += addcount;
            // curNum and isaddRes are shared by every icon's closure, so the grant happens once,
            // when the last of resItemCount icons arrives.
            if (++curNum >= resItemCount && isaddRes)
            {
              gm.playerData.AddItem(this.itemId, this.addCount);
              isaddRes = false;
            }
          });

      //每一个物体的运动轨迹表现
      sm.tween.AddTweenSacle(go.transform, true, new Vector3(1.3f, 1.3f, 1.3f), time * 0.33f,
          () =>
          {
            sm.tween.AddTweenSacle(go.transform, true, new Vector3(0.6f, 0.6f, 0.6f), time * 0.66f);
          });

      var image = go.GetComponentInChildren<Image>();
      image.color = Color.white;
      // Fades over the last tenth of the flight, ending as the path ends.
      sm.delay.AddTimeTask(() =>
      {
        image.DOFade(0, time * 0.1f);
      }, time * 0.9f);

      var s = image.gameObject.GetComponent<Shadow>();
      if (s == null)
      {
        s = image.gameObject.AddComponent<Shadow>();
      }

      var startColor = new Color(0, 0, 0, 0.75f);
      var endColor = new Color(0, 0, 0, 0);
      s.effectColor = startColor;
      s.effectDistance = new Vector2(20, -10);
      DOTween.To(() => startColor,
              x => startColor = x,
              endColor,
              time * 0.7f)
          .OnUpdate(() => s.effectColor = startColor);

      // Returns the icon at twice its flight time, after every tween and fade has finished.
      sm.delay.AddTimeTask(() =>
      {
        sm.res.destroyGameObject(go);
      }, time * 2f);
    }
  }
}
