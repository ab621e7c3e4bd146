using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Calendrier de choix d'une date : les jours d'un mois (clones du premier enfant de "Days", inactif), ceux passés inactifs,
/// les mois précédent et suivant, l'annulation (qui le détruit).
/// </summary>
public class Calendar : MonoBehaviour
{
    #region Members
    /// <summary>Premier jour du mois affiché</summary>
    private DateTime mMonth;
    #endregion

    /// <summary>Appelé avec la date validée</summary>
    public Action<DateTime> Validated;

    /// <summary>Appelé à l'annulation</summary>
    public Action Canceled;

    /// <summary>Crée un calendrier positionné sur pDate</summary>
    public static Calendar Create(DateTime pDate)
    {
        Calendar lCalendar = Instantiate(Resources.Load<GameObject>("Calendar")).GetComponent<Calendar>();
        lCalendar.transform.Find("Previous").GetComponent<Button>().onClick.AddListener(() => lCalendar.ShowMonth(lCalendar.mMonth.AddMonths(-1)));
        lCalendar.transform.Find("Next").GetComponent<Button>().onClick.AddListener(() => lCalendar.ShowMonth(lCalendar.mMonth.AddMonths(1)));
        lCalendar.transform.Find("Cancel").GetComponent<Button>().onClick.AddListener(() =>
        {
            lCalendar.Canceled?.Invoke();
            Destroy(lCalendar.gameObject);
        });
        lCalendar.ShowMonth(new DateTime(pDate.Year, pDate.Month, 1));
        return lCalendar;
    }

    private void ShowMonth(DateTime pMonth)
    {
        mMonth = pMonth;
        transform.Find("Month").GetComponent<Text>().text = Utils.UpperFirstLetter(pMonth.ToString("MMMM yyyy"));
        Transform lDays = transform.Find("Days");
        for (int i = lDays.childCount - 1; i > 0; i--)
        {
            Destroy(lDays.GetChild(i).gameObject);
        }
        for (DateTime lDate = pMonth; lDate.Month == pMonth.Month; lDate = lDate.AddDays(1))
        {
            DateTime lDay = lDate;
            GameObject lItem = Instantiate(lDays.GetChild(0).gameObject, lDays);
            lItem.GetComponent<Text>().text = lDay.Day.ToString();
            lItem.GetComponent<Button>().interactable = lDay >= DateTime.Today;
            lItem.GetComponent<Button>().onClick.AddListener(() => Validated?.Invoke(lDay));
            lItem.SetActive(true);
        }
    }
}
