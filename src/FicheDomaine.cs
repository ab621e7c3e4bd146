using System;
using UnityEngine;

public class FicheDomaineStyle:InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }
    public override string GetRefClassName()
    {
        return "FicheDomaine";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }


    public FicheDomaineStyle(string name, InfosType type, string desc) : base(name, type, desc) { }
}

public class FicheDomaineData : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Data;
    }

    public override string GetRefClassName()
    {
        return "FicheDomaine";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }

    public FicheDomaineData(string name, InfosType type, string desc, InfosEnum pParent = null) : base(name, type, desc, Template.Jalrobex, pParent) { }

    public static FicheDomaineData altMax = new FicheDomaineData("altitude_max", InfosType.Integer, "Altitude max du domaine");
    public static FicheDomaineData altMin = new FicheDomaineData("altitude_min", InfosType.Integer, "Altitude min du domaine");
    public static FicheDomaineData city = new FicheDomaineData("city", InfosType.String, "Commune liée au domaine");
    public static FicheDomaineData description = new FicheDomaineData("description", InfosType.String, "Description du domaine");
    public static FicheDomaineData pdf = new FicheDomaineData("pdf", InfosType.String, "Plan PDF de la station");
    public static FicheDomaineData activities = new FicheDomaineData("activities", InfosType.StringArray, "Liste des activités de la station");
    public static FicheDomaineData slope_distance = new FicheDomaineData("slope_distance", InfosType.Float, "Nombre de kilométres de pistes skiables, s'il n'est pas définit on essaie de calculer ");



    public static FicheDomaineData Medias = new FicheDomaineData("medias", InfosType.NodeArray, "Listes des médias liés au poi, seule la première image est affiché pour le moment");
    public static FicheDomaineData Medias_URL = new FicheDomaineData("url", InfosType.String, "url du media, doit se terminé par l'extension du fichier", Medias);
    public static FicheDomaineData Medias_Type = new FicheDomaineData("type", InfosType.String, "type de media, pas utilisé côté application pour le moment", Medias);
    public static FicheDomaineData Medias_Credits = new FicheDomaineData("credits", InfosType.String, "Credits liés au média. Pas encore affichés dans l'application.", Medias);
}
