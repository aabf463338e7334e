using System;
using UnityEngine;

public class EnableOnDate : MonoBehaviour
{
    public string from;
    public string to;

    public void EnableIfConditionMet()
    {
        DateTime from;
        this.from += "/" + DateTime.Today.Year;
        DateTime.TryParse(this.from, out from);

        var to = new DateTime(); 
        this.to += "/" + DateTime.Today.Year;

        DateTime.TryParse(this.to, out to);

        // An end before the start means the range crosses the new year, so the start moves a year
        // back when today is early in the year, else the end moves a year on.
        if (to < from)
        {
            if (DateTime.Today <= to)
                from = from.AddYears(-1);
            else
                to = to.AddYears(1);
        }

        if(DateTime.Today >= from && DateTime.Today <= to)
        {
            gameObject.SetActive(true);
        }
    }
}
