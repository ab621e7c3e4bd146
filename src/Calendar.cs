using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Calendrier de choix d'une date : les jours du mois (clones du premier enfant de "Days", inactif), ceux passés inactifs ;
/// l'annulation le détruit.
/// </summary>
public class Calendar : MonoBehaviour
{
    /// <summary>Appelé avec la date validée</summary>
    public Action<DateTime> Validated;

    /// <summary>Appelé à l'annulation</summary>
    public Action Canceled;

    /// <summary>Crée un calendrier positionné sur pDate</summary>
    public static Calendar Create(DateTime pDate)
    {
        Calendar lCalendar = Instantiate(Resources.Load<GameObject>("Calendar")).GetComponent<Calendar>();
        // The month is named in the current culture, with its first letter upper-cased.
        lCalendar.transform.Find("Month").GetComponent<Text>().text = Utils.UpperFirstLetter(pDate.ToString("MMMM yyyy"));
        lCalendar.transform.Find("Cancel").GetComponent<Button>().onClick.AddListener(() =>
        {
            lCalendar.Canceled?.Invoke();
            Destroy(lCalendar.gameObject);
        });
        Transform lDays = lCalendar.transform.Find("Days");
        // Starts on the 1st of the month at midnight, so 17 March gives 1 March, and stops when
        // the month changes.
        for (DateTime lDate = pDate.AddDays(1 - pDate.Day).Date; lDate.Month == pDate.Month; lDate = lDate.AddDays(1))
        {
            // A copy is needed because the for variable is shared by all the click lambdas.
            DateTime lDay = lDate;
            GameObject lItem = Instantiate(lDays.GetChild(0).gameObject, lDays);
            lItem.SetActive(true);
            lItem.GetComponent<Text>().text = lDay.Day.ToString();
            // Both sides are midnights, so today stays clickable.
            lItem.GetComponent<Button>().interactable = lDay >= DateTime.Today;
            // Validating does not destroy the calendar; only Cancel does.
            lItem.GetComponent<Button>().onClick.AddListener(() => lCalendar.Validated?.Invoke(lDay));
        }
        return lCalendar;
    }
}
