/*
 * Keeps three daily tasks in PlayerPrefs and checks today's counters against them. InitTasks calls
 * CheckDate, which regenerates the tasks when the stored yyyyMMdd day differs from today and
 * zeroes the Todays* counters, then reads the tasks back as display strings. Task types are
 * consecutive from a random start and wrap around, and each target is drawn from the coin,
 * distance or crash array. Progress compares the TodaysCoins, TodaysDistance and TodaysCrashes
 * keys against each slot's DailyTaskValue. The static tasker is set in Awake.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class TaskManager : MonoBehaviour
{
    public int[] coin;
    public int[] distance;
    public int[] crash;
    public int TotalTaskTypes;    //coin,distance,crash

    public static TaskManager tasker;



    private int[] taskType=new int[3];
    private int[] taskValue=new int[3];

    private void Awake()
    {
        tasker = this;
    }

    public string[] InitTasks()
    {
        //если не наступил еще следующий сутки, вернуть текущеие задачи
        CheckDate();
       return  GiveTaskStrings();
    }//InitTasks

    /// <summary>
    /// Rebuilds each slot's type from the stored first type using the same rule as SetTodaysTasks,
    /// so result i belongs to slot i; a slot is done once today's counter reaches its target.
    /// </summary>
    public bool[] CheckTaskProgress()
    {
        // The array length follows TotalTaskTypes, while the targets are written for slots 0 to 2
        // only.
        bool[] shortResult =new bool[TotalTaskTypes];
       
        int firstTaskType = PlayerPrefs.GetInt("DailyTaskType" + 0);
        
        for (int i = 0; i < TotalTaskTypes; i++)
        {
            int taskNum = firstTaskType + i;
            
            //защита от выхода за рамки кол-ва видов заданий
            if (taskNum == TotalTaskTypes)
            {
                taskNum = 0;
            }
            if (i == 2 && firstTaskType==2)
            {
                taskNum = 1;
            }

            int taskType = PlayerPrefs.GetInt("DailyTaskType"   + taskNum);
            int taskValue = PlayerPrefs.GetInt("DailyTaskValue" + i);
            int todayValue = TodaysTaskProgressValue(taskNum);

            if (todayValue >= taskValue)
            {
                shortResult[i] = true;
            }
            else
            {
                shortResult[i] = false;
            }
   
        }//цикл по трем заданиям

        return shortResult;

    }//CheckTaskProgress

    /// <summary>
    /// Any type other than 0, 1 or 2 reports 0 progress.
    /// </summary>
    private int TodaysTaskProgressValue(int i)
    {
        int todayValue = 0;
        switch (i)
        {
            case 0:
                todayValue =PlayerPrefs.GetInt("TodaysCoins");
                break;

            case 1:
                todayValue =PlayerPrefs.GetInt("TodaysDistance");;
                break;
            
            case 2:
                todayValue =PlayerPrefs.GetInt("TodaysCrashes");;
                break;

        }

        return todayValue;
    }

    /// <summary>
    /// Here i is the slot and r the task type, giving text such as "12/50".
    /// </summary>
    public string GiveTaskProgressText(int i, int r)
    {
        
        string res =TodaysTaskProgressValue(r) + "/" + PlayerPrefs.GetInt("DailyTaskValue" + i);
        return res;
    }

    private void CheckDate()
    {
      // The default 99 never matches a date, so the first run always creates tasks.
      int currentDay=  PlayerPrefs.GetInt("TaskDay",99);
      // The whole date is compared, as yyyyMMdd.
      int calendarDay = int.Parse(DateTime.Now.ToString("yyyyMMdd"));

        

       // On the same day nothing is reset, so counters and tasks carry over between calls.
       if (calendarDay == currentDay)
       {
           return;
       }
       else
       {
           SetTodaysTasks();
       }



    }//CheckDate()

    //заполняет строковый массив тасков на сегодня
    public string[] GiveTaskStrings()
    {
        // There are always three slots, read back from keys DailyTaskType0..2 and
        // DailyTaskValue0..2.
        string[] allTasks=new string[3];

        for (int i = 0; i < 3; i++)
        {
         
           int task = PlayerPrefs.GetInt("DailyTaskType"+i);
           int value=PlayerPrefs.GetInt("DailyTaskValue" + i);
           allTasks[i] = CreateTaskString(task, value);
        }
     
        

        return allTasks;
    }

    //сбросить все значения на ноль. Сгенерировать и записать новые задания
    private void SetTodaysTasks()
    {

        PlayerPrefs.SetInt("TodaysCoins",0);
        PlayerPrefs.SetInt("TodaysDistance", 0);
        PlayerPrefs.SetInt("TodaysCrashes", 0);
        PlayerPrefs.SetInt("TaskDay", int.Parse(DateTime.Now.ToString("yyyyMMdd")));
        
        
        // With TotalTaskTypes 3, a start of 0 gives types 0,1,2 and a start of 1 gives 1,2,0 after
        // the wrap. A start of 2 gives 2, then 0 after the wrap, then 1 through the override, so
        // each type appears once.
        int firstTaskType = UnityEngine.Random.Range(0, TotalTaskTypes);

        

        for (int i = 0; i < 3; i++)
        {
            int taskNum = firstTaskType + i;

            //защита от выхода за рамки кол-ва видов заданий
            if (taskNum == TotalTaskTypes)
            {
                taskNum = 0;
            }
            if (i == 2 && firstTaskType == 2)
            {
                taskNum = 1;
            }

            PlayerPrefs.SetInt("DailyTaskType" + i, taskNum);
            PlayerPrefs.SetInt("DailyTaskValue"+i, GettaskValue(taskNum));
            // Resets each slot's ticketTaken key to 0 so the new day's slots start unclaimed.
            PlayerPrefs.SetInt("ticketTaken" + i, 0);
           
            Debug.Log(CreateTaskString(taskType[i],taskNum));
           
        }
        
      
        
        
    }//SetTodaysTasks

    /// <summary>
    /// Picks a random element of the matching array; the integer Random.Range excludes its upper
    /// bound, so every index is reachable and each array needs at least one entry.
    /// </summary>
    private  int GettaskValue(int task)
    {
        int value = 0;
        switch (task)
        {
            case 0:
                value = coin[Random.Range(0,coin.Length)];
                break;
              
               
            case 1:
                value = distance[Random.Range(0, distance.Length)];
                break;
               
            case 2:
                value = crash[Random.Range(0, crash.Length)];
                break;
              
        }

        return value;
    }

    private  string CreateTaskString(int type,int value)
    {
      // An unknown type leaves a single space as the text.
      string str = " ";
        
        switch (type)
        {
            case 0:
                str = "收集 " + value + " 金币";
                break;


            case 1:
                str = "行驶 " + value + " 千米 距离";
                break;

            case 2:
                str = "穿过 " + value + " 车辆";
                break;
        }
        return str;
    }


  


}//TaskManager
