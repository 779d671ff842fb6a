/*
 * Static helpers grouped into four kinds: overloads that instantiate a GameObject and set it
 * active, geometric checks that test whether a target lies in a sector, box or half-disc in front
 * of a transform, conversions between DateTime and millisecond stamp strings, and a coroutine that
 * sizes a grid to its children. Each helper is independent and shares no state; the sign-in code
 * relies on the two stamp conversions being inverse to each other.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Utils
{
    //创建实例
    //original:被创建的物体
    //parent:创建的物体的父节点
    //isActive:是否激活
    public static GameObject CreateInstance(GameObject original, GameObject parent, bool isActive = true)
    {
        // worldPositionStays is false, so the copy keeps the original's local position, rotation
        // and scale under the new parent.
        GameObject go = GameObject.Instantiate(original, parent.transform, false);
        go.SetActive(isActive);
        return go;
    }
    //创建实例
    //original:被创建的物体
    //isActive:是否激活
    public static GameObject CreateInstance(GameObject original, bool isActive = true)
    {
        GameObject go = GameObject.Instantiate(original);
        go.SetActive(isActive);
        return go;
    }
    //创建实例
    //original:被创建的物体
    //pos:创建对象显示基于世界坐标系的位置
    //q:位置中的朝向
    //isActive:是否激活
    public static GameObject CreateInstance(GameObject original, Vector3 pos, Quaternion q, bool isActive = true)
    {
        GameObject go = GameObject.Instantiate(original, pos, q);
        go.SetActive(isActive);
        return go;
    }
    /// <summary>
    /// 创建实例
    /// </summary>
    /// <param name="original">被创建的物体</param>
    /// <param name="parent">创建的物体的父节点</param>
    /// <param name="pos">创建对象显示基于世界坐标系的位置</param>
    /// <param name="q">位置中的朝向</param>
    public static GameObject CreateInstance(GameObject original, GameObject parent, Vector3 pos, Quaternion q)
    {
        // Unlike the other overloads, this one has no isActive flag and always activates the copy.
        GameObject go = GameObject.Instantiate(original, pos, q, parent.transform);
        go.SetActive(true);
        return go;
    }

    public static Vector3 LookAt2D(Vector3 from, Vector3 to)
    {
        Vector3 lookDir = to - from;

        // Measures the heading in the XZ plane. A target straight along +z gives atan2(1,0) = 90
        // degrees, and the result rotation is 0 after subtracting 90.
        float angle = Mathf.Atan2(lookDir.z, lookDir.x);//atan2求z,y/x，得出弧度
        angle = angle / Mathf.PI * 180.0f;//根据弧度列出角度

        return new Vector3(0f, 0f, angle - 90); ;
    }
    
    //扇形 判断点在扇形内
    //from：扇形的圆点
    //to：判断的对象
    //angle： 扇形的角度
    //radius：扇形的半径 
    public static bool AttackRangeDetection(Transform from, Transform to, float angle, float radius)
    {
        float dist = Vector3.Distance(from.position, to.position);
       

        // Forward axis of from, taken from its rotation.
        Vector3 forard = from.rotation * Vector3.forward;

        Vector3 line = to.position - from.position;

        // The clamp keeps Acos in domain when float rounding pushes the dot just past ±1. If the
        // target sits exactly at from, line.normalized is zero and the angle reads 90.
        float angle2 = Mathf.Acos(Mathf.Clamp(Vector3.Dot(forard.normalized, line.normalized), -1f, 1f)) * Mathf.Rad2Deg;
        
        // angle is compared to the offset from forward on either side, so angle 45 accepts a cone
        // 90 degrees wide.
        if (dist <= radius && angle2 <= angle)
        {
            return true;
        }
        return false;
    }
    
    //矩形 判断点在矩形内
    //from：矩形的中心点 
    //to：判断的对象
    //forceradius ,  rightRadius 分别是 up,和right 方向的半径 
    public static bool AttackBoxRangeDetection(Transform from, Transform to, float forwardDistance , float rightDistance)
    {
       
        Vector3 line = to.position - from.position;
        
        // Signed distance of the target along forward; it is negative when the target is behind.
        float dot = Vector3.Dot(line, from.forward.normalized);
        
        // Points behind or exactly level with from are rejected. With forwardDistance 5 and
        // rightDistance 2, a target 3 ahead and 1 to the side passes.
        if (dot > 0 && dot <= forwardDistance)
        {
            // Abs lets rightDistance act as a half-width to both the left and the right.
            if (Mathf.Abs(Vector3.Dot(line, from.right.normalized)) <= rightDistance)
            {
                return true;
            } 
        }
        return false;
    }
    
    /**
    * 以 forard = 负 right,为y轴,以forard为x轴,建立直角坐标系 ,判断点是否在内
    * from：半圆的圆中心 
    * to：判断的对象
    * forardistance 半圆y轴的最大值
    * rightDistance 半圆半径
    **/
    public static bool SemicircleRangeDetection(Transform from, Transform to, float forwardDistance, float rightDistance)
    {
        float dist = Vector3.Distance(from.position, to.position);
     
        Vector3 line = to.position - from.position;
      
        // Only targets ahead of from count, which limits the check to the forward half of a disc.
        float dot = Vector3.Dot(line, from.forward.normalized);
       
        if (dot > 0 && dot <= forwardDistance)
        {
            // Straight-line distance sets the radius, while forwardDistance above can also cap the
            // depth.
            if (dist <= rightDistance) //to 到圆心的距离
            {
                return true;
            }
        }
        return false;
    }

    public static Transform GetNearestTransform(Transform transform, List<BaseCom> objs)
    {
        // Starts at 10000, so if every object is at least that far away the index stays 0 and the
        // first object is returned. An empty list throws.
        float minDist = 10000;
        float dist = 0;
        int index = 0;
        for (int i = 0; i < objs.Count; i++)
        {
            dist = Vector3.Distance(transform.position, objs[i].transform.position);
            if (dist < minDist)
            {
                minDist = dist;
                index = i;
            }
        }
        return objs[index].transform;
    }

    
    //获取时间戳
    public static long GetTimeStamp(DateTime now)
    {
        // The 1970 epoch converted to local time, so subtracting a local DateTime gives
        // milliseconds since that epoch.
        DateTime Jan1st1970 = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        return (long)(now - Jan1st1970).TotalMilliseconds;
    }

    /// <summary>
    /// DateTime时间格式转换为Unix时间戳格式
    /// </summary>
    /// <param name="now"> DateTime时间格式</param>
    /// <returns>Unix时间戳格式</returns>
    public static string DateTimeToStamp(System.DateTime now)
    {
        return GetTimeStamp(now).ToString();
    }
    /// <summary>
    /// 时间戳转为C#格式时间
    /// </summary>
    /// <param name="timeStamp">Unix时间戳格式</param>
    /// <returns>C#格式时间</returns>
    public static DateTime StampToDateTime(string timeStamp)
    {
        DateTime Jan1st1970 = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        // Appending "0000" multiplies the milliseconds by 10000, which turns them into 100 ns
        // TimeSpan ticks; "1500" becomes 15000000 ticks, or 1.5 s.
        long t = long.Parse(timeStamp + "0000");
        TimeSpan toNow = new TimeSpan(t); //这是时间戳的调整
        return Jan1st1970.Add(toNow);
    }

    public static IEnumerator SetGridHeight(GameObject listNode,int num)
    {
        // Waits 0.1 s before measuring, so it must be started as a coroutine.
        yield return new WaitForSeconds(.1f);
        GridLayoutGroup gridLayout = listNode.GetComponent<GridLayoutGroup>();
        int cellsCount = listNode.transform.childCount;
        // The integer division rounds the row count up: 7 cells at 3 per row give 3 rows. The
        // height is then 3 cell heights plus 3, plus 2 spacings, plus the top padding. A num of 0
        // throws a divide-by-zero.
        float height = ((cellsCount + num - 1) / num) * gridLayout.cellSize.y + 3;
        height += (((cellsCount + num - 1) /num) - 1) * gridLayout.spacing.y;
        height += gridLayout.padding.top;
        
        gridLayout.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
    }
}

/// <summary>
/// Holds a text string and a color string together.
/// </summary>
public class TextModel
{
    public string color;
    public string text;
    public TextModel(string text,String color)
    {
        this.text = text;
        this.color = color;
    }
}
