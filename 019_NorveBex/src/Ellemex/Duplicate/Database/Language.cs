namespace Ellemex.Duplicate.Database
{
    /// <summary>
    /// The languages the program has a string table for (Resources/Globalization/&lt;name&gt;), as the
    /// language menu lists them after its "Default" entry.
    /// </summary>
    public enum Language
    {
        cs_CZ,
        da_DK,
        de_DE,
        el_GR,
        en_US,
        es_ES,
        fi_FI,
        fr_FR,
        hu_HU,
        it_IT,
        ja_JP,
        ko_KR,
        nb_NO,
        nl_NL,
        pl_PL,
        pt_BR,
        pt_PT,
        ru_RU,
        sv_SE,
        th_TH,
        tr_TR,
        zh_CN,
        zh_TW,
    }
}
