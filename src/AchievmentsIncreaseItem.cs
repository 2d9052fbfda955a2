/*
 * Shows one achievement row: text for the next threshold, the bonus and the counter, plus a
 * progress bar that fills in slices. Each text setter finds the first threshold above the counter
 * and falls back to the last one once all are reached. A setter does nothing when its Text is
 * unassigned. initialize starts a coroutine chain that adds the earned amount to the bar one slice
 * at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class AchievmentsIncreaseItem : MonoBehaviour {
    public Image icon;
    public Image progressBar;
    public Text counter;
    public Text bonus;
    public Text description;
    public float currentValue;
    public float toAddValue;
    private List<int> steps;
    public float increaseSteps;
    public int scaleIncreaseValue = 1;

    public void setIcon(Image icon)
    {
        this.icon = icon;
    }

    public void setDescription(string description, long counter, List<int> steps)
    {
        if (this.description != null)
        {
            for (int i = 0; i < steps.Count; i++)
            {
                // For counter 120 and thresholds 50, 100, 500 and up, index 2 (500) is chosen; at
                // 4200, past the last threshold 4000, the last index is used.
                if (counter < steps[i] || i == steps.Count - 1)
                {
                    this.description.text = description.Replace("?", "" + steps[i]);
                    break;
                }
            }
        }
    }

    public void SetBonus(string bonus, List<int> bonusValue, long counter, List<int> steps)
    {
        if (this.bonus != null)
        {
            for (int i = 0; i < steps.Count; i++)
            {
                if (counter < steps[i] || i == steps.Count - 1)
                {
                    this.bonus.text = bonus.Replace("?", "" + bonusValue[i]);
                    break;
                }
            }
        }
    }

    public void setCounter(long counter, List<int> steps)
    {
        if (this.counter != null) {
            for (int i = 0; i < steps.Count; i++)
            {
                if (counter < steps[i] || i == steps.Count - 1)
                {
                    this.counter.text = counter + " / " + steps[i];
                    break;
                }
            }
        }   
    }


    public void initialize(long currentValue, long toAddValue, List<int>steps)
    {
        Debug.Log("InitializeItem: " + currentValue + " " + toAddValue);
        this.currentValue = currentValue;
        this.toAddValue = toAddValue;
        this.steps = steps;
        // Slice added per coroutine run: toAddValue 30 with scaleIncreaseValue 3 gives 10, so
        // three runs; at the default of 1 the whole amount is added at once.
        increaseSteps = (float) toAddValue / scaleIncreaseValue;
        if(progressBar != null)
            StartCoroutine(increaseValue());
        Debug.Log("IncreaseSteps: " + toAddValue + " / " + scaleIncreaseValue + " = " + increaseSteps);
    }

    public void refreshProgressBar()
    {
        for (int i = 0; i < steps.Count; i++)
        {
            if (currentValue < steps[i])
            {
                // Fill runs from zero to the next threshold, so 120 of 500 gives 0.24; once
                // currentValue reaches the last threshold no branch matches and the fill stays as
                // it was.
                progressBar.fillAmount = currentValue / steps[i];
                break;
            }
        }
    }

    public IEnumerator increaseValue()
    {
        if (toAddValue > 0)
        {
            currentValue = (currentValue + increaseSteps);
            toAddValue = toAddValue - increaseSteps;

            refreshProgressBar();
        }
        yield return new WaitForSeconds(.01f);
        if (toAddValue > 0)
        {
            // Each run schedules a new coroutine instead of looping, about every 0.01 seconds,
            // until toAddValue is used up.
            StartCoroutine(increaseValue());
        }
    }
}
