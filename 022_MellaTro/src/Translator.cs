/*
 * Picks one table of translated notification texts the first time the singleton is requested, then
 * maps English source strings through that table. The private constructor reads the current
 * culture's two-letter language code to choose among the per-language dictionaries held as
 * instance fields. For English, Portuguese and Chinese it also reads the current region's
 * two-letter country code. Callers reach the object only through Instance, so the choice is made
 * once per process and later culture changes have no effect. i18n returns the chosen translation,
 * or the input text itself when no table was chosen or the key is absent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

namespace MellaTro
{
    /// <summary>
    /// Keys in every table are the exact English templates, including their {0} placeholders. The
    /// same string therefore serves both as the lookup key and as the fallback output when nothing
    /// matches.
    /// </summary>
    internal class Translator
    {
        /// <summary>
        /// Holds a reference to one of the language dictionaries below, never a copy. It stays null
        /// when the constructor matched no case, for example English outside GB or a language with
        /// no table. i18n treats null as "no translation" and returns its input.
        /// </summary>
        private Dictionary<string, string> _currentDictionary;

        #region Instance

        /// <summary>
        /// Created lazily by Instance and null until the first access.
        /// </summary>
        private static Translator _instance;

        /// <summary>
        /// The first read constructs the Translator and so fixes the language choice. Every later
        /// read returns that same object with the same table.
        /// </summary>
        public static Translator Instance
        {
            get
            {
                // Only the first read runs the constructor, so the culture and region in effect at
                // that moment decide the language for the rest of the process.
                if (_instance == null)
                {
                    _instance = new Translator();
                }

                return _instance;
            }
        }

        #endregion

        #region Dictionaries for different languages
        /// <summary>
        /// Each language table has the same four keys: two button captions and two message
        /// templates. A template keeps its {0} placeholder in the translation, though in a
        /// different word position per language. i18n must therefore be called on the raw template
        /// before a value is substituted. Once a string is formatted it matches no key and comes
        /// back untranslated.
        /// </summary>
        private Dictionary<string, string> cs = new Dictionary<string, string>
        {
            ["Dismiss"] = "Neznorlenexvat znovu",
            ["Solve"] = "Vyřešit nyní",
            ["More than {0} on your hard drive are occupied by unnecessary files. It is recommended to clean up these files regularly."] = "Na vašem disku je více než {0} zbytečných souborů. Doporučuje se tyto soubory pravidelně mazat.",
            ["Currently, more than {0} programs start in the background with each system startup. This can slow down the system startup. It is recommended to review these startup entries regularly."] = "Při každém spuštění systému se na pozadí spustí více než {0} programů. To může zpomalit spouštění systému. Doporučuje se tyto položky spouštění pravidelně kontrolovat."
        };

        private Dictionary<string, string> da = new Dictionary<string, string>
        {
            ["Dismiss"] = "Vis ikke igen",
            ["Solve"] = "Løs nu",
            ["More than {0} on your hard drive are occupied by unnecessary files. It is recommended to clean up these files regularly."] = "Mere end {0} på din harddisk er optaget af unødvendige filer. Det anbefales at rydde op i disse filer regelmæssigt.",
            ["Currently, more than {0} programs start in the background with each system startup. This can slow down the system startup. It is recommended to review these startup entries regularly."] = "I øjeblikket starter mere end {0} programmer i baggrunden ved hver systemstart. Dette kan gøre systemstarten langsommere. Det anbefales at gennemgå disse startposter regelmæssigt."
        };

        private Dictionary<string, string> de = new Dictionary<string, string>
        {
            ["Dismiss"] = "Nicht mehr anzeigen",
            ["Solve"] = "Jetzt lösen",
            ["More than {0} on your hard drive are occupied by unnecessary files. It is recommended to clean up these files regularly."] = "Auf ihrer Festplatte sind mehr als {0} durch unnötige Dateien belegt. Es wird empfohlen, diese Dateien regelmäßig aufzuräumen.",
            ["Currently, more than {0} programs start in the background with each system startup. This can slow down the system startup. It is recommended to review these startup entries regularly."] = "Bei jedem Systemstart werden aktuell mehr als {0} Programme im Hintergrund mit gestartet. Dies kann den Systemstart verlangsamen. Es wird empfohlen, diese System-Start-Einträge regelmäßig zu prüfen."
        };

        private Dictionary<string, string> el = new Dictionary<string, string>
        {
            ["Dismiss"] = "Να μην εμφανιστεί ξανά",
            ["Solve"] = "Λύση τώρα",
            ["More than {0} on your hard drive are occupied by unnecessary files. It is recommended to clean up these files regularly."] = "Πάνω από {0} στον σκληρό σας δίσκο καταλαμβάνονται από περιττά αρχεία. Συνιστάται να καθαρίζετε αυτά τα αρχεία τακτικά.",
            ["Currently, more than {0} programs start in the background with each system startup. This can slow down the system startup. It is recommended to review these startup entries regularly."] = "Αυτή τη στιγμή, πάνω από {0} προγράμματα ξεκινούν στο παρασκήνιο με κάθε εκκίνηση του συστήματος. Αυτό μπορεί να επιβραδύνει την εκκίνηση του συστήματος. Συνιστάται να ελέγχετε αυτές τις καταχωρίσεις εκκίνησης τακτικά."
        };

        /// <summary>
        /// Serves every Spanish-speaking region alike, because the constructor consults the region
        /// only for EN, PT and ZH. The same holds for all other single-table languages here.
        /// </summary>
        private Dictionary<string, string> es = new Dictionary<string, string>
        {
            ["Dismiss"] = "No mostrar de nuevo",
            ["Solve"] = "Resolver ahora",
            ["More than {0} on your hard drive are occupied by unnecessary files. It is recommended to clean up these files regularly."] = "Más de {0} en su disco duro están ocupados por archivos innecesarios. Se recomienda limpiar estos archivos regularmente.",
            ["Currently, more than {0} programs start in the background with each system startup. This can slow down the system startup. It is recommended to review these startup entries regularly."] = "Actualmente, más de {0} programas se inician en segundo plano con cada inicio del sistema. Esto puede ralentizar el inicio del sistema. Se recomienda revisar estas entradas de inicio regularmente."
        };

        private Dictionary<string, string> fi = new Dictionary<string, string>
        {
            ["Dismiss"] = "Älä näytä uudelleen",
            ["Solve"] = "Ratkaise nyt",
            ["More than {0} on your hard drive are occupied by unnecessary files. It is recommended to clean up these files regularly."] = "Yli {0} kiintolevylläsi on tarpeettomia tiedostoja. On suositeltavaa puhdistaa nämä tiedostot säännöllisesti.",
            ["Currently, more than {0} programs start in the background with each system startup. This can slow down the system startup. It is recommended to review these startup entries regularly."] = "Tällä hetkellä yli {0} ohjelmaa käynnistyy taustalla jokaisella järjestelmän käynnistyksellä. Tämä voi hidastaa järjestelmän käynnistystä. Suositellaan tarkistamaan nämä käynnistysohjelmat säännöllisesti."
        };

        private Dictionary<string, string> fr = new Dictionary<string, string>
        {
            ["Dismiss"] = "Ne plus afficher",
            ["Solve"] = "Résoudre maintenant",
            ["More than {0} on your hard drive are occupied by unnecessary files. It is recommended to clean up these files regularly."] = "Plus de {0} sur votre disque dur sont occupés par des fichiers inutiles. Il est recommandé de nettoyer ces fichiers régulièrement.",
            ["Currently, more than {0} programs start in the background with each system startup. This can slow down the system startup. It is recommended to review these startup entries regularly."] = "Actuellement, plus de {0} programmes démarrent en arrière-plan à chaque démarrage du système. Cela peut ralentir le démarrage du système. Il est recommandé de vérifier ces entrées de démarrage régulièrement."
        };

        private Dictionary<string, string> hu = new Dictionary<string, string>
        {
            ["Dismiss"] = "Ne jelenjen meg többé",
            ["Solve"] = "Most megoldani",
            ["More than {0} on your hard drive are occupied by unnecessary files. It is recommended to clean up these files regularly."] = "Több mint {0} helyet foglalnak el felesleges fájlok a merevlemezén. Javasolt rendszeresen megtisztítani ezeket a fájlokat.",
            ["Currently, more than {0} programs start in the background with each system startup. This can slow down the system startup. It is recommended to review these startup entries regularly."] = "Jelenleg több mint {0} program indul el a háttérben minden rendszerindításkor. Ez lassíthatja a rendszerindítást. Javasolt rendszeresen átnézni ezeket az indítási bejegyzéseket."
        };

        private Dictionary<string, string> it = new Dictionary<string, string>
        {
            ["Dismiss"] = "Non mostrare più",
            ["Solve"] = "Risolvi ora",
            ["More than {0} on your hard drive are occupied by unnecessary files. It is recommended to clean up these files regularly."] = "Più di {0} sul disco rigido sono occupati da file inutili. È consigliabile pulire questi file regolarmente.",
            ["Currently, more than {0} programs start in the background with each system startup. This can slow down the system startup. It is recommended to review these startup entries regularly."] = "Attualmente, più di {0} programmi si avviano in background a ogni avvio del sistema. Questo può rallentare l'avvio del sistema. Si consiglia di controllare regolarmente queste voci di avvio."
        };

        private Dictionary<string, string> ja = new Dictionary<string, string>
        {
            ["Dismiss"] = "今後表示しない",
            ["Solve"] = "今すぐ解決",
            ["More than {0} on your hard drive are occupied by unnecessary files. It is recommended to clean up these files regularly."] = "ハードドライブのうち {0} を超える領域が不要なファイルで占有されています。これらのファイルを定期的にクリーンアップすることをお勧めします。",
            ["Currently, more than {0} programs start in the background with each system startup. This can slow down the system startup. It is recommended to review these startup entries regularly."] = "現在、システム起動時に {0} を超えるプログラムがバックグラウンドで開始されています。これにより、システムの起動が遅くなる可能性があります。これらの起動エントリを定期的に確認することをお勧めします。"
        };

        private Dictionary<string, string> ko = new Dictionary<string, string>
        {
            ["Dismiss"] = "다시 표시하지 않기",
            ["Solve"] = "지금 해결",
            ["More than {0} on your hard drive are occupied by unnecessary files. It is recommended to clean up these files regularly."] = "하드 드라이브의 {0} 이상이 불필요한 파일로 차지되고 있습니다. 이러한 파일을 정기적으로 정리하는 것이 좋습니다.",
            ["Currently, more than {0} programs start in the background with each system startup. This can slow down the system startup. It is recommended to review these startup entries regularly."] = "현재, 시스템이 시작될 때마다 {0}개 이상의 프로그램이 백그라운드에서 시작됩니다. 이는 시스템 시작을 느리게 할 수 있습니다. 이러한 시작 항목을 정기적으로 검토하는 것이 좋습니다."
        };

        private Dictionary<string, string> nl = new Dictionary<string, string>
        {
            ["Dismiss"] = "Niet meer tonen",
            ["Solve"] = "Nu oplossen",
            ["More than {0} on your hard drive are occupied by unnecessary files. It is recommended to clean up these files regularly."] = "Meer dan {0} op uw harde schijf wordt in beslag genomen door onnodige bestanden. Het wordt aanbevolen deze bestanden regelmatig op te schonen.",
            ["Currently, more than {0} programs start in the background with each system startup. This can slow down the system startup. It is recommended to review these startup entries regularly."] = "Momenteel starten meer dan {0} programma's op de achtergrond bij elke systeemstart. Dit kan de systeemstart vertragen. Het wordt aanbevolen om deze opstartitems regelmatig te controleren."
        };

        /// <summary>
        /// Shared by the three language codes NO, NB and NN in the constructor, so every Norwegian
        /// variant gets this one table.
        /// </summary>
        private Dictionary<string, string> no = new Dictionary<string, string>
        {
            ["Dismiss"] = "Ikke vis igjen",
            ["Solve"] = "Løs nå",
            ["More than {0} on your hard drive are occupied by unnecessary files. It is recommended to clean up these files regularly."] = "Mer enn {0} på harddisken din er opptatt av unødvendige filer. Det anbefales å rydde opp i disse filene regelmessig.",
            ["Currently, more than {0} programs start in the background with each system startup. This can slow down the system startup. It is recommended to review these startup entries regularly."] = "For øyeblikket starter mer enn {0} programmer i bakgrunnen ved hver systemstart. Dette kan gjøre systemstarten tregere. Det anbefales å gå gjennom disse oppstartselementene regelmessig."
        };

        private Dictionary<string, string> pl = new Dictionary<string, string>
        {
            ["Dismiss"] = "Nie pokazuj ponownie",
            ["Solve"] = "Rozwiąż teraz",
            ["More than {0} on your hard drive are occupied by unnecessary files. It is recommended to clean up these files regularly."] = "Ponad {0} na dysku jest zajęte przez niepotrzebne pliki. Zaleca się regularne czyszczenie tych plików.",
            ["Currently, more than {0} programs start in the background with each system startup. This can slow down the system startup. It is recommended to review these startup entries regularly."] = "Obecnie przy każdym uruchomieniu systemu w tle uruchamia się więcej niż {0} programów. Może to spowalniać uruchamianie systemu. Zaleca się regularne sprawdzanie tych elementów startowych."
        };

        /// <summary>
        /// European Portuguese table. The constructor uses it for every Portuguese region except
        /// BR, which is switched to pt_BR.
        /// </summary>
        private Dictionary<string, string> pt = new Dictionary<string, string>
        {
            ["Dismiss"] = "Não mostrar novamente",
            ["Solve"] = "Resolver agora",
            ["More than {0} on your hard drive are occupied by unnecessary files. It is recommended to clean up these files regularly."] = "Mais de {0} no seu disco rígido estão ocupados por arquivos desnecessários. Recomenda-se limpar esses arquivos regularmente.",
            ["Currently, more than {0} programs start in the background with each system startup. This can slow down the system startup. It is recommended to review these startup entries regularly."] = "Atualmente, mais de {0} programas iniciam em segundo plano a cada inicialização do sistema. Isso pode retardar a inicialização do sistema. Recomenda-se revisar essas entradas de inicialização regularmente."
        };

        private Dictionary<string, string> ru = new Dictionary<string, string>
        {
            ["Dismiss"] = "Больше не показывать",
            ["Solve"] = "Решить сейчас",
            ["More than {0} on your hard drive are occupied by unnecessary files. It is recommended to clean up these files regularly."] = "На вашем жестком диске более {0} занято ненужными файлами. Рекомендуется регулярно очищать эти файлы.",
            ["Currently, more than {0} programs start in the background with each system startup. This can slow down the system startup. It is recommended to review these startup entries regularly."] = "В настоящее время более {0} программ запускается в фоновом режиме при каждом запуске системы. Это может замедлить запуск системы. Рекомендуется регулярно проверять эти элементы автозагрузки."
        };

        private Dictionary<string, string> sv = new Dictionary<string, string>
        {
            ["Dismiss"] = "Visa inte igen",
            ["Solve"] = "Lös nu",
            ["More than {0} on your hard drive are occupied by unnecessary files. It is recommended to clean up these files regularly."] = "Mer än {0} på din hårddisk är upptaget av onödiga filer. Det rekommenderas att städa upp dessa filer regelbundet.",
            ["Currently, more than {0} programs start in the background with each system startup. This can slow down the system startup. It is recommended to review these startup entries regularly."] = "För närvarande startar mer än {0} program i bakgrunden vid varje systemstart. Detta kan göra systemstarten långsammare. Det rekommenderas att granska dessa startposter regelbundet."
        };

        private Dictionary<string, string> th = new Dictionary<string, string>
        {
            ["Dismiss"] = "ไม่ต้องแสดงอีก",
            ["Solve"] = "แก้ไขเดี๋ยวนี้",
            ["More than {0} on your hard drive are occupied by unnecessary files. It is recommended to clean up these files regularly."] = "มากกว่า {0} บนฮาร์ดไดรฟ์ของคุณถูกครอบครองโดยไฟล์ที่ไม่จำเป็น ขอแนะนำให้ทำความสะอาดไฟล์เหล่านี้เป็นประจำ",
            ["Currently, more than {0} programs start in the background with each system startup. This can slow down the system startup. It is recommended to review these startup entries regularly."] = "ขณะนี้มีโปรแกรมมากกว่า {0} เริ่มทำงานในพื้นหลังทุกครั้งที่เริ่มระบบ สิ่งนี้อาจทำให้การเริ่มระบบช้าลง ขอแนะนำให้ตรวจสอบรายการเริ่มระบบเหล่านี้เป็นประจำ"
        };

        private Dictionary<string, string> tr = new Dictionary<string, string>
        {
            ["Dismiss"] = "Tekrar gösterme",
            ["Solve"] = "Şimdi çöz",
            ["More than {0} on your hard drive are occupied by unnecessary files. It is recommended to clean up these files regularly."] = "Sabit diskinizde {0}'den fazla gereksiz dosya bulunuyor. Bu dosyaları düzenli olarak temizlemeniz önerilir.",
            ["Currently, more than {0} programs start in the background with each system startup. This can slow down the system startup. It is recommended to review these startup entries regularly."] = "Şu anda her sistem başlatıldığında arka planda {0}'den fazla program başlatılıyor. Bu, sistem başlangıcını yavaşlatabilir. Bu başlangıç girişlerini düzenli olarak gözden geçirmeniz önerilir."
        };

        /// <summary>
        /// Simplified-script table, used for ZH with any region other than TW.
        /// </summary>
        private Dictionary<string, string> zh = new Dictionary<string, string>
        {
            ["Dismiss"] = "不再显示",
            ["Solve"] = "立即解决",
            ["More than {0} on your hard drive are occupied by unnecessary files. It is recommended to clean up these files regularly."] = "您的硬盘上有超过 {0} 的空间被不必要的文件占用。建议定期清理这些文件。",
            ["Currently, more than {0} programs start in the background with each system startup. This can slow down the system startup. It is recommended to review these startup entries regularly."] = "当前，每次系统启动时有超过 {0} 个程序在后台启动。这可能会使系统启动变慢。建议定期检查这些启动项。"
        };

        /// <summary>
        /// Chosen only when the language is ZH and the region code is TW. It replaces zh after zh
        /// has been assigned.
        /// </summary>
        private Dictionary<string, string> zh_TW = new Dictionary<string, string>
        {
            ["Dismiss"] = "不再顯示",
            ["Solve"] = "立即解決",
            ["More than {0} on your hard drive are occupied by unnecessary files. It is recommended to clean up these files regularly."] = "您的硬碟上有超過 {0} 的空間被不必要的檔案佔用。建議定期清理這些檔案。",
            ["Currently, more than {0} programs start in the background with each system startup. This can slow down the system startup. It is recommended to review these startup entries regularly."] = "當前，每次系統啟動時有超過 {0} 個程式在背景啟動。這可能會使系統啟動變慢。建議定期檢查這些啟動項。"
        };

        /// <summary>
        /// Chosen only when the language is PT and the region code is BR. Otherwise pt stays in
        /// effect.
        /// </summary>
        private Dictionary<string, string> pt_BR = new Dictionary<string, string> {
            ["Dismiss"] = "Não mostrar novamente",
            ["Solve"] = "Resolver agora",
            ["More than {0} on your hard drive are occupied by unnecessary files. It is recommended to clean up these files regularly."] = "Mais de {0} no seu disco rígido estão ocupados por arquivos desnecessários. Recomenda-se limpar esses arquivos regularmente.",
            ["Currently, more than {0} programs start in the background with each system startup. This can slow down the system startup. It is recommended to review these startup entries regularly."] = "Atualmente, mais de {0} programas são iniciados em segundo plano a cada inicialização do sistema. Isso pode retardar a inicialização do sistema. Recomenda-se revisar essas entradas de inicialização regularmente."
        };

        /// <summary>
        /// The only English table, reached only for region GB. Its two message entries map to
        /// themselves, so the difference from having no table at all is the two button captions.
        /// For example, "Dismiss" becomes "Don't show again" and "Solve" becomes "Resolve now".
        /// </summary>
        private Dictionary<string, string> en_GB = new Dictionary<string, string>
        {
            ["Dismiss"] = "Don't show again",
            ["Solve"] = "Resolve now",
            ["More than {0} on your hard drive are occupied by unnecessary files. It is recommended to clean up these files regularly."] = "More than {0} on your hard drive are occupied by unnecessary files. It is recommended to clean up these files regularly.",
            ["Currently, more than {0} programs start in the background with each system startup. This can slow down the system startup. It is recommended to review these startup entries regularly."] = "Currently, more than {0} programs start in the background with each system startup. This can slow down the system startup. It is recommended to review these startup entries regularly."
        };
        #endregion

        /// <summary>
        /// Selection happens in two stages. The language code picks a table, and for EN, PT and ZH
        /// the region code can then pick or replace it. Any language without a case leaves
        /// _currentDictionary null, so i18n passes text through unchanged.
        /// </summary>
        private Translator()
        {
            // Only the language part of the culture is used. For example, de-AT and de-CH both
            // yield the German code, so all German regions share one table.
            var language = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
            // Uppercasing makes the match independent of the casing of the returned code, which
            // lets every case label be written in capitals.
            language = language.ToUpper();
            switch (language)
            {
                // English gets a table only for region GB. For every other region the field stays
                // null, and i18n returns the English source text unchanged.
                case "EN":
                    // The country comes from RegionInfo.CurrentRegion rather than from the culture
                    // read above. Language and region are therefore looked up by two separate
                    // calls.
                    var country = RegionInfo.CurrentRegion.TwoLetterISORegionName;
                    country = country.ToUpper();
                    switch (country)
                    {
                        case "GB":
                            _currentDictionary = en_GB;
                            break;
                        // Leaves _currentDictionary null on purpose. en-US, en-AU and every other
                        // non-GB English region fall back to the keys, which are already English.
                        default:
                            break;
                    }
                    break;

                // From here on, most languages map straight to one table with no region check.
                // Only PT and ZH below look at the region again.
                case "DE":
                    _currentDictionary = de;
                    break;
                case "CS":
                    _currentDictionary = cs;
                    break;
                case "DA":
                    _currentDictionary = da;
                    break;
                case "EL":
                    _currentDictionary = el;
                    break;
                case "ES":
                    _currentDictionary = es;
                    break;
                case "FI":
                    _currentDictionary = fi;
                    break;
                case "FR":
                    _currentDictionary = fr;
                    break;
                case "HU":
                    _currentDictionary = hu;
                    break;
                case "IT":
                    _currentDictionary = it;
                    break;
                case "JA":
                    _currentDictionary = ja;
                    break;
                case "KO":
                    _currentDictionary = ko;
                    break;
                case "NL":
                    _currentDictionary = nl;
                    break;
                // The NO, NB and NN codes fall through to one shared assignment, so a Bokmål,
                // Nynorsk or generic Norwegian culture all get the same texts.
                case "NO":
                case "NB":
                case "NN":
                    _currentDictionary = no;
                    break;
                case "PL":
                    _currentDictionary = pl;
                    break;
                case "PT":
                    // Set before the region check so that any region other than BR keeps the
                    // European table. For example, pt-PT or pt-AO both end with pt.
                    _currentDictionary = pt;
                    // Determine the country code and check if it is "BR" for Brazil (pt-BR)
                    var countryPt = RegionInfo.CurrentRegion.TwoLetterISORegionName;
                    // Uppercased the same way as the language code, so the region label can be
                    // compared in capitals.
                    countryPt = countryPt.ToUpper();
                    // The inner switch has no default, so a region other than BR simply leaves the
                    // pt assignment above in place.
                    switch (countryPt)
                    {
                        case "BR":
                            _currentDictionary = pt_BR;
                            break;
                    }
                    break;
                case "RU":
                    _currentDictionary = ru;
                    break;
                case "SV":
                    _currentDictionary = sv;
                    break;
                case "TH":
                    _currentDictionary = th;
                    break;
                case "TR":
                    _currentDictionary = tr;
                    break;
                case "ZH":
                    // Simplified Chinese is assigned first as the default for every region. CN, SG
                    // and HK all keep it, because only TW is checked below.
                    _currentDictionary = zh;
                    var countryZh = RegionInfo.CurrentRegion.TwoLetterISORegionName;
                    countryZh = countryZh.ToUpper();
                    switch (countryZh)
                    {
                        // Only TW replaces the default with the traditional-script table, in the
                        // same assign-then-override pattern used for PT and BR.
                        case "TW":
                            _currentDictionary = zh_TW;
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns the entry for text in the chosen table, or text itself when there is no table or
        /// no entry. Matching uses the dictionary's default comparer, which is exact and
        /// case-sensitive on the whole string, so "dismiss" or a template with extra whitespace is
        /// not found. Example: with a de-DE culture, i18n("Solve") returns "Jetzt lösen", while
        /// with en-US it returns "Solve" unchanged.
        /// </summary>
        public string i18n(string text)
        {
            // The null check covers every culture the constructor did not match. ContainsKey
            // avoids the KeyNotFoundException the indexer would throw for a missing key. A null
            // text argument makes ContainsKey throw ArgumentNullException when a table is
            // selected, but is returned as null when none is.
            if (_currentDictionary != null && _currentDictionary.ContainsKey(text))
            {
                return _currentDictionary[text];
            }
            // The fallback hands back the caller's own string. An untranslated template therefore
            // still carries {0} and can be formatted exactly like a translated one.
            return text;
        }
    }
}
