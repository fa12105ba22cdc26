// CalteLix: the directory model: status lists, site profiles, form values, mappings and pages,
// category manager and unique directories, select and radio parsing, spinner settings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using CalteLix;
using Core;
using HtmlAgilityPack;
using TorbeTor;
using Xunit;
using S = CalteLix.CDirectoryStatus.T_DIRECTORY_STATUS;
using P = CalteLix.CDirectoryStatus.T_PAID;

namespace Tests
{
    public class DirectoryModelTests
    {
        static string TempFile()
        {
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
        }

        static CDirectoryStatus Add(CDirectoryStatuses List, string URL, S Status, P Paid = P.Free, string PR = "0", bool Fast = true, bool Standard = true, int Day = 1)
        {
            var D = new CDirectoryStatus(URL, null, null) { Paid = Paid, PageRank = PR, IsFast = Fast, IsStandard = Standard, Date = new DateTime(2026, 1, Day) };
            D.SetStatus(Status);
            List.AddDirectoryStatus(D);
            return D;
        }

        static string[] URLs(CDirectoryStatuses List)
        {
            return List.Statuses.Select(s => s.URL).ToArray();
        }

        [Fact]
        public void DirectoryListCountsSortsReordersAndRoundTrips()
        {
            var List = new CDirectoryStatuses();
            Add(List, "http://a.com/", S.NOT_VISITED, P.Free, "3", true, true, 5);
            Add(List, "http://www.b.com/", S.NOT_VISITED, P.Paid, "5", false, true, 2);
            Add(List, "http://c.com/", S.FAILED, P.Free, "3", true, false, 9);
            Add(List, "http://d.com/", S.TIMED_OUT, P.Free, "1", true, true, 1);
            Add(List, "http://e.com/", S.SKIPPED, P.Unknown, "2", true, true, 7);
            Add(List, "http://f.com/", S.SUCCEEDED, P.Free, "6", true, true, 3);
            Add(List, "http://g.com/", S.LOADED);
            Add(List, "http://h.com/", S.DELETED);

            int NV, Failed, Skipped, Succeeded, Slow, Fast;
            List.DirectoryStats(null, false, out NV, out Failed, out Skipped, out Succeeded, out Slow, out Fast);
            Assert.Equal(new[] { 2, 2, 1, 1, 1, 1 }, new[] { NV, Failed, Skipped, Succeeded, Slow, Fast });
            List.DirectoryStats(null, true, out NV, out Failed, out Skipped, out Succeeded, out Slow, out Fast);
            Assert.Equal(new[] { 1, 2, 0, 1, 0, 1 }, new[] { NV, Failed, Skipped, Succeeded, Slow, Fast });
            var Exclude = new XmlConfig(TempFile()) { AutoSave = false };
            Exclude["b.com/"] = "excluded";
            var Manager = new CDirectoryCategoryManager(new XmlConfig(TempFile()), Exclude);
            List.DirectoryStats(Manager, false, out NV, out Failed, out Skipped, out Succeeded, out Slow, out Fast);
            Assert.Equal(new[] { 1, 0, 1 }, new[] { NV, Slow, Fast });
            // With records and FreeOnly the succeeded count is the records' alone.
            var Records = new CDirectorySubmitRecords();
            Records.Add(new CDirectorySubmitRecord { URL = "http://x.com/", Status = S.SUCCEEDED });
            Records.Add(new CDirectorySubmitRecord { URL = "http://y.com/", Status = S.SUCCEEDED });
            List.SubmitRecords = Records;
            List.DirectoryStats(null, true, out NV, out Failed, out Skipped, out Succeeded, out Slow, out Fast);
            Assert.Equal(2, Succeeded);
            List.DirectoryStats(null, false, out NV, out Failed, out Skipped, out Succeeded, out Slow, out Fast);
            Assert.Equal(3, Succeeded);

            List<string> StandardPRs, CustomPRs;
            List<int> StandardCounts, CustomCounts;
            List.DirectoryStats(true, out StandardPRs, out StandardCounts, out CustomPRs, out CustomCounts);
            Assert.Equal(new[] { "0", "1", "3", "6" }, StandardPRs);
            Assert.Equal(new[] { 2, 1, 1, 1 }, StandardCounts);
            Assert.Equal(new[] { "3" }, CustomPRs);
            List.DirectoryStats(false, out StandardPRs, out StandardCounts, out CustomPRs, out CustomCounts);
            Assert.Equal(new[] { "0", "1", "2", "3", "5", "6" }, StandardPRs);

            List.SortIntoNewestAtTop();
            Assert.Equal("http://c.com/", List.Statuses[0].URL);
            List.SortIntoOldestAtTop();
            Assert.Equal(new[] { "http://d.com/", "http://g.com/", "http://h.com/" }, URLs(List).Take(3));

            Assert.Null(List.StatusForURL("http://nowhere.com/"));
            Assert.Same(List.Statuses.First(s => s.URL == "http://c.com/"), List.StatusForURL("HTTP://C.COM/"));
            List.DeleteURL("http://C.com/");
            List.DeleteURL("http://nowhere.com/");
            Assert.Equal(S.DELETED, List.StatusForURL("http://c.com/").Status);

            List.ClearLoadingStatuses();
            Assert.Equal(S.NOT_VISITED, List.StatusForURL("http://g.com/").Status);

            var Notices = new List<CDirectoryStatus>();
            List.DirectoryStatusesUpdated += (l, s) => Notices.Add(s);
            List.ResetToNotVisited();
            Assert.Empty(Notices);
            Assert.Equal(S.NOT_VISITED, List.StatusForURL("http://f.com/").Status);
            Assert.Equal(S.DELETED, List.StatusForURL("http://h.com/").Status);
            List.StatusForURL("http://a.com/").SetStatus(S.LOADING);
            Assert.Equal("http://a.com/", Assert.Single(Notices).URL);
        }

        [Fact]
        public void ReorderListAndTidyUpDropDuplicatesAndDeleted()
        {
            var List = new CDirectoryStatuses();
            Add(List, "http://low.com/", S.NOT_VISITED, P.Free, "2");
            Add(List, "http://paid.com/", S.NOT_VISITED, P.Paid, "9");
            Add(List, "http://high.com/", S.NOT_VISITED, P.Free, "6");
            Add(List, "http://HIGH.com/", S.NOT_VISITED, P.Free, "1");
            Add(List, "http://gone.com/", S.DELETED, P.Free, "7");
            Add(List, "http://unknown.com/", S.NOT_VISITED, P.Unknown, "4");

            List.ReorderList(false, false, false);
            Assert.Equal(new[] { "http://low.com/", "http://paid.com/", "http://high.com/", "http://gone.com/", "http://unknown.com/" }, URLs(List));
            List.ReorderList(false, true, true);
            Assert.Equal(new[] { "http://high.com/", "http://low.com/", "http://paid.com/", "http://unknown.com/" }, URLs(List));
            List.ReorderList(true, true, true);
            Assert.Equal(new[] { "http://high.com/", "http://low.com/" }, URLs(List));

            var Tidy = new CDirectoryStatuses();
            Add(Tidy, "http://Same.com/", S.NOT_VISITED);
            Add(Tidy, "http://same.COM/", S.NOT_VISITED);
            Add(Tidy, "http://same.com/a", S.NOT_VISITED);
            CDirectoryStatus Removed = Assert.Single(Tidy.TidyUpDirectories());
            Assert.Equal("http://same.COM/", Removed.URL);
            Assert.Equal(S.DELETED, Removed.Status);
            Assert.Equal(3, Tidy.Statuses.Count);
        }

        [Fact]
        public void DirectoryListSurvivesItsXml()
        {
            var List = new CDirectoryStatuses();
            CDirectoryStatus Good = Add(List, "http://good.com/", S.FAILED, P.Free, "4", true);
            Good.IsGood = true;
            Good.IsSiteRelated = true;
            Good.SetMessage("rejected");
            Good.PageIndex = 2;
            Add(List, "http://slow.com/", S.SUCCEEDED, P.Paid, "1", false, false, 12);

            var Root = new CSimpleXmlElement("Directories");
            List.AddToData(Root, true);
            var Back = new CDirectoryStatuses();
            Back.ReadFromData(CSimpleXmlElement.LoadXml(Root.TheXml));
            // Site-related entries are written after the others.
            Assert.Equal(new[] { "http://slow.com/", "http://good.com/" }, URLs(Back));
            CDirectoryStatus Read = Back.Statuses[1];
            Assert.Equal(new object[] { S.FAILED, "rejected", P.Free, "4", true, true, true, true, new DateTime(2026, 1, 1), 2 },
                new object[] { Read.Status, Read.Message, Read.Paid, Read.PageRank, Read.IsFast, Read.IsStandard, Read.IsGood, Read.IsSiteRelated, Read.Date, Read.PageIndex });
            Assert.Same(Back, Read.Owner);
            Assert.Equal(new object[] { S.SUCCEEDED, P.Paid, false, new DateTime(2026, 1, 12) },
                new object[] { Back.Statuses[0].Status, Back.Statuses[0].Paid, Back.Statuses[0].IsStandard, Back.Statuses[0].Date });

            Root = new CSimpleXmlElement("Directories");
            List.AddToData(Root, false);
            Back.ReadFromData(Root);
            Assert.All(Back.Statuses, s => Assert.Equal(S.NOT_VISITED, s.Status));
            Assert.Equal("", Back.Statuses[1].Message);

            Root = new CSimpleXmlElement("Directories");
            List.AddGoodToData(Root);
            Back.ReadFromData(Root);
            Assert.Equal(new[] { "http://good.com/" }, URLs(Back));
            Back.ReadFromData(null);
            Assert.Empty(Back.Statuses);
        }

        static CSiteData NewSite()
        {
            var Site = new CSiteData { URL = "http://mysite.com/", Name = "Ann", Email = "ann@mysite.com", Phone = "555 0100", PhoneExtension = "12",
                Reciprocal = "http://mysite.com/links", Keywords = "music, Jazz ,,", NegativeKeywords = "spam", SubmitLimit = 40, DailySubmitLimit = 5,
                DeepCategoryMatching = false, RandomCategory = true, AutoSkipByDefault = true, UseDescriptionForMeta = false, LastSaveDate = new DateTime(2026, 4, 5, 6, 7, 8) };
            Site.Titles.AddRange(new[] { "Best Widgets", "Top Widgets", "Widgets" });
            Site.Descriptions.AddRange(new[] { "First", "Second", "Third", "Fourth", "Fifth" });
            Site.Titles.AddRange(new[] { "Widgets", "Widgets" });
            Site.Categories.Add(new ArrayList { "Arts", "Music" });
            Site.Categories.Add(new ArrayList { "Business" });
            Site.MetaDescriptions.Add("Meta");
            Site.DirectorySubmitRecords.Add(new CDirectorySubmitRecord { URL = "http://dir1.com/", Status = S.SUCCEEDED });
            Site.DirectorySubmitRecords.Add(new CDirectorySubmitRecord { URL = "http://dir2.com/", Status = S.TIMED_OUT });
            Site.DirectorySubmitRecords.Add(new CDirectorySubmitRecord { URL = "http://dir3.com/", Status = S.SKIPPED });
            Site.DirectorySubmitRecords.Add(new CDirectorySubmitRecord { URL = "http://dir4.com/", Status = S.DELETED });
            return Site;
        }

        [Fact]
        public void SiteProfileRoundTripsAndKeepsItsRules()
        {
            CSiteData Site = NewSite();
            var Root = new CSimpleXmlElement("Site");
            Site.AddToData(Root);
            var Back = new CSiteData();
            Back.ReadFromData(CSimpleXmlElement.LoadXml(Root.TheXml));
            Back.ReadFromData(CSimpleXmlElement.LoadXml(Root.TheXml));  // a reload replaces, adds nothing
            foreach (var Property in typeof(CSiteData).GetProperties().Where(p => p.PropertyType.IsValueType || p.PropertyType == typeof(string)))
            {
                Assert.True(Equals(Property.GetValue(Site), Property.GetValue(Back)), Property.Name);
            }
            Assert.Equal(Site.Titles, Back.Titles);
            Assert.Equal(Site.Descriptions, Back.Descriptions);
            Assert.Equal(Site.MetaDescriptions, Back.MetaDescriptions);
            Assert.Equal(new[] { "Arts|Music", "Business" }, Back.Categories.Cast<ArrayList>().Select(c => string.Join("|", c.Cast<string>())));
            int Ok, Failed, Skipped, Total;
            Back.Statistics(out Ok, out Failed, out Skipped, out Total);
            Assert.Equal(new[] { 1, 1, 1, 3 }, new[] { Ok, Failed, Skipped, Total });
            Assert.Equal(S.TIMED_OUT, Back.DirectorySubmitRecords.RecordForURL("HTTP://DIR2.COM/").Status);

            // Padding, and the AlreadySubmitted fallback when there are no SubmitRecords.
            var Padded = new CSiteData();
            Padded.ReadFromData(CSimpleXmlElement.LoadXml("<Site><Titles><Title>A</Title><Title>B</Title><Title>C</Title></Titles>" +
                "<Descriptions><Description> D </Description></Descriptions><AlreadySubmitted><SubmittedSite>http://old.com/</SubmittedSite></AlreadySubmitted></Site>"));
            Assert.Equal(new[] { "D", "D", "D" }, Padded.Descriptions.Cast<string>());
            Assert.Equal(-1, Padded.SubmitLimit);
            Assert.False(Padded.UseDescriptionForMeta);
            Assert.Equal(S.SUCCEEDED, Padded.DirectorySubmitRecords.RecordForURL("http://old.com/").Status);
            var NoTitles = new CSiteData();
            NoTitles.ReadFromData(CSimpleXmlElement.LoadXml("<Site><Descriptions><Description>x</Description><Description>y</Description></Descriptions></Site>"));
            Assert.Equal(new[] { "", "" }, NoTitles.Titles.Cast<string>());

            int Events = 0;
            Site.NewTitleOrDescriptionAdded += () => Events++;
            Assert.Equal(1, Site.SetTitleDescription("Top Widgets", "Changed"));
            Assert.Equal("Changed", Site.Descriptions[1]);
            Assert.Equal(5, Site.SetTitleDescription("New Title", "New Description"));
            Assert.Equal(-1, Site.SetTitleDescription("", "x"));
            Assert.Equal(2, Events);

            string File = TempFile();
            Assert.True(Site.SaveCategoriesToFile(File));
            var Other = new CSiteData();
            Other.Categories.Add(new ArrayList { "Home" });
            Assert.True(Other.ReadCategoriesFromFile(File));
            Assert.Equal(new[] { "Home", "Arts|Music", "Business" }, Other.Categories.Cast<ArrayList>().Select(c => string.Join("|", c.Cast<string>())));
        }

        [Fact]
        public void FieldValuesCycleClampMatchAndExpand()
        {
            CSiteData Site = NewSite();
            var Data = new CFieldData(Site);
            Data.Cycle = 4;
            Assert.Equal(4, Data.Cycle);
            Assert.Equal("Widgets", Data.Title);
            Assert.Equal("Fifth", Data.Description);
            Data.Cycle = 5;
            Assert.Equal(0, Data.Cycle);
            Site.Titles.RemoveRange(3, 2);
            Data.Cycle = 4;
            Assert.Equal("Widgets", Data.Title);
            Site.Descriptions.RemoveRange(1, 4);
            Data.Cycle = 3;
            Assert.Equal(0, Data.Cycle);
            Data.Cycle = 2;
            Assert.Equal("First", Data.Description);

            Data.SetTitleDescription("Best Widgets", "First");
            Assert.Equal(0, Data.Cycle);
            Data.Cycle = 2;
            Data.SetTitleDescription("Best Widgets", "No such description");
            Assert.Equal(2, Data.Cycle);

            Assert.Equal(new[] { "music", "business", "jazz" }, Data.Keywords());
            Assert.Equal("", Data.ValueForName("no such field"));
            Assert.Empty(Data.CategoryChoiceForName("no such field"));

            var Categories = new ArrayList { new ArrayList { "a", "b", "c" }, new ArrayList { "d" } };
            Assert.True(Data.AddCategory(new ArrayList { "e", "f" }, Categories));
            Assert.False(Data.AddCategory(new ArrayList { "a", "b", "c" }, Categories));
            Assert.False(Data.AddCategory(new ArrayList { "E", "F" }, Categories));
            Assert.False(Data.AddCategory(new ArrayList(), Categories));
            Assert.True(Data.AddCategory(new ArrayList { "g" }, Categories));
            Assert.Equal(new[] { "abc", "ef", "d", "g" }, Categories.Cast<ArrayList>().Select(c => string.Concat(c.Cast<string>())));

            Site.Titles.Clear();
            Site.Titles.Add("{Best|Top} {red|{green|blue}} widgets");
            var Seen = new HashSet<string>();
            for (int i = 0; i < 200; i++) { Seen.Add(new CFieldData(Site).ReturnedTitle); }
            Assert.Equal(6, Seen.Count);
            Assert.Contains("Top blue widgets", Seen);
            Site.Titles[0] = "Plain title";
            Assert.Equal("Plain title", new CFieldData(Site).ReturnedTitle);
        }

        static CFieldMappings Mappings(params string[] Names)
        {
            var Maps = new CFieldMappings();
            foreach (string Name in Names)
            {
                Maps.FieldMappings.Add(new CFieldMapping { FieldType = Name == "c" ? CFieldMapping.T_FIELD_TYPE.CATEGORY : CFieldMapping.T_FIELD_TYPE.TEXT, HTMLFieldName = Name, DataFieldName = Name.ToUpper() });
            }
            return Maps;
        }

        [Fact]
        public void MappingsAndPagesSurviveTheirXmlAndLinkStatuses()
        {
            CFieldMappings Maps = Mappings("title", "c", "url");
            var Root = new CSimpleXmlElement("Maps");
            Maps.AddToData(Root);
            var Back = new CFieldMappings();
            Back.ReadFromData(Root);
            Assert.Equal(Maps.FieldMappings.Cast<CFieldMapping>(), Back.FieldMappings.Cast<CFieldMapping>());

            var First = new CPageWithFields { FieldMappings = Mappings("title", "url") };
            var Second = new CPageWithFields { FieldMappings = Mappings("url", "title") };
            Assert.False(First.Equals(Second));
            Assert.True(First.Equals(new CPageWithFields { FieldMappings = Mappings("title", "url") }));
            var Copy = (CPageWithFields)First.Clone();
            Assert.Same(First.FieldMappings, Copy.FieldMappings);

            var Pages = new CPagesWithFields();
            Pages.ThePages.AddRange(new[] { First, Second });
            Pages.DirectoryStatuses.AddDirectoryStatus(new CDirectoryStatus("http://one.com/", null, null) { PageIndex = 1 });
            Pages.DirectoryStatuses.AddDirectoryStatus(new CDirectoryStatus("http://two.com/", null, null) { PageIndex = 7 });
            Root = new CSimpleXmlElement("Pages");
            Pages.AddToData(Root, true);
            var Loaded = new CPagesWithFields();
            Loaded.ReadFromData(CSimpleXmlElement.LoadXml(Root.TheXml));
            Assert.Equal(2, Loaded.ThePages.Count);
            Assert.True(Loaded.ThePages[1].Equals(Second));
            Assert.Same(Loaded.ThePages[1], Loaded.DirectoryStatuses.Statuses[0].PageFields);
            Assert.Same(Loaded.ThePages[0], Loaded.DirectoryStatuses.Statuses[1].PageFields);

            var Table = new DataTable();
            foreach (int Column in new[] { 1461, 1484, 1517 }) { Table.Columns.Add(EmbeddedData.sm(Column), typeof(string)); }
            Table.Columns.Add(EmbeddedData.sm(1529), typeof(int));
            DataRow Row = Table.NewRow();
            var Map = new CFieldMapping { FieldType = CFieldMapping.T_FIELD_TYPE.CAPTCHA_TEXTBOX, HTMLFieldName = "code", DataFieldName = "CAPTCHA" };
            Assert.True(Map.AddToRow(Row));
            Row[EmbeddedData.sm(1529)] = 42;
            var FromRow = new CFieldMapping();
            Assert.True(FromRow.GetFromRow(Row));
            Assert.Equal(Map, FromRow);
            Assert.Equal(42, FromRow.GetID());
        }

        [Fact]
        public void CategoryManagerAndUniqueDirectories()
        {
            var Categories = new XmlConfig(TempFile()) { AutoSave = false };
            Categories["http://www.dir.com/add.php"] = "arts.html";
            Categories["other.com"] = "news.html";
            var Exclude = new XmlConfig(TempFile()) { AutoSave = false };
            Exclude["bad.com/"] = "x";
            var Manager = new CDirectoryCategoryManager(Categories, Exclude);
            Assert.Equal("arts.html", Manager.CategoryForDir("http://www.dir.com/add.php"));
            Assert.Equal("news.html", Manager.CategoryForDir("http://www.Other.com/submit"));
            Assert.Equal("business.html", Manager.CategoryForDir("http://third.com/"));
            Assert.Equal("misc.html", new CDirectoryCategoryManager(Categories, Exclude, "misc.html").CategoryForDir("http://third.com/"));
            Assert.False(Manager.URLIncluded("https://www.bad.com/"));
            Assert.True(Manager.URLIncluded("http://good.com/"));

            Assert.Equal("site.com/dir", UniqueDirectories.SimpleName("HTTP://www.Site.com/dir//#top"));
            Assert.Equal("site.com/#", UniqueDirectories.SimpleName("http://site.com/#"));
            var Unique = new UniqueDirectories();
            CDirectoryStatus Made = Unique.StatusForURL("http://www.Dir.com/");
            Assert.Equal("http://www.Dir.com/", Made.URL);
            Assert.Same(Made, Unique.StatusForURL("http://dir.com/"));
            Assert.True(Unique.ExistsAlready("dir.com/"));
            var Newer = new CDirectoryStatus("http://DIR.com/", null, null);
            Unique.AddURL(Newer);
            Assert.Same(Newer, Assert.Single(Unique.DirectoryRecords));
            Unique.RemoveURL("http://dir.com/");
            Assert.False(Unique.ExistsAlready("http://dir.com/"));
        }

        static HtmlNode Parse(string Html, string XPath)
        {
            var Document = new HtmlDocument();
            Document.LoadHtml(Html);
            return Document.DocumentNode.SelectSingleNode(XPath);
        }

        [Fact]
        public void SelectValuesBuildTheTreeAndMatchPaths()
        {
            var Values = new SelectValues(Parse("<select name='c'><option value=''>Choose</option><option value='1'>Arts</option>" +
                "<option value='2'>&nbsp;&nbsp;Music</option><option value='3'>&nbsp;&nbsp;&nbsp;&nbsp;Jazz</option>" +
                "<optgroup label='Business &amp; Money/Stuff'><option value='10'>Banks</option><option value='11'>Used Cars</option></optgroup></select>", "//select"));
            Assert.Equal(new[] { "arts/0/1", "music/2/2", "jazz/4/3", "Business  Money_Stuff/0/", "banks/1/10", "used cars/1/11" },
                Values.Entries.Select(e => e.Label + "/" + e.Level + "/" + e.Value));
            SelectValues.Entry Arts = Values.Entries[0], Music = Values.Entries[1], Jazz = Values.Entries[2], Banks = Values.Entries[4];
            Assert.Same(Music, Values.ParentOf(Jazz));
            Assert.Same(Values.Entries[3], Values.ParentOf(Banks));
            Assert.Null(Values.ParentOf(Arts));
            CComboChoice Choice = Values.ComboChoiceForEntry(Jazz);
            Assert.Equal(new object[] { "arts", "music", "jazz" }, Choice.Names.Cast<object>());
            Assert.Equal("3", Choice.Value);
            Assert.Equal("jazz", Choice.StringForLastLevel());
            Assert.Equal(new[] { "business  money_stuff", "banks" }, Values.CategoriesForEntry(Banks));

            List<int> Possible;
            int Deepest;
            Assert.Equal(2, Values.BestEntryMatching(new List<List<string>> { new List<string> { "x" }, new List<string> { "arts", "music", "jazz" } }, out Possible, out Deepest));
            Assert.Equal(-1, Values.BestEntryMatching(new List<List<string>> { new List<string> { "music", "jaz" }, new List<string> { "cars" } }, out Possible, out Deepest));
            Assert.Equal(new[] { 2, 5 }, Possible);
            Assert.Equal(2, Deepest);

            bool Random = false;
            Assert.Equal(1, Values.BestEntryMatching(new ArrayList { new ArrayList { "Arts", "MUSIC" } }, null, true, ref Random, out Possible));
            Assert.Equal(4, Values.BestEntryMatching(new ArrayList { new ArrayList { "Motors", "cars" } }, new List<string> { "Bank" }, true, ref Random, out Possible));
            Assert.Equal(new[] { 4, 5 }, Possible);
            Assert.Equal(-1, Values.BestEntryMatching(new ArrayList { new ArrayList { "Motors" } }, null, false, ref Random, out Possible));
            Random = true;
            int Guess = Values.BestEntryMatching(new ArrayList { new ArrayList { "Motors" } }, null, false, ref Random, out Possible);
            Assert.True(Random);
            Assert.NotEqual("", Values.Entries[Guess].Value);

            Assert.Equal(new[] { "arts", "jazz", "music", "banks", "used cars" }, SelectValues.SortCategoriesByLength(Values).Select(e => e.Label));

            Values = new SelectValues(Parse("<select><option value='1'>Music</option><option value='2'>&#160;&#160;Pop</option>" +
                "<option value='3'>&#160;&#160;&#160;&#160;Indie</option></select>", "//select"));
            Assert.Equal(new[] { 0, 2, 4 }, Values.Entries.Select(e => e.Level));
            Assert.Same(Values.Entries[1], Values.ParentOf(Values.Entries[2]));
        }

        [Fact]
        public void RadioOptionsFindThePaidMarkedOptionStrictlyOrNot()
        {
            HtmlNode Form = Parse("<form><p><input type='radio' name='lt' value='reg'><img src='/i/free_16x16.png'> Regular</p>" +
                "<p><input type='radio' name='lt' value='feat'><img src='/i/link_paid_16.png'> Featured</p></form>", "//form");
            var Strict = new RadioOptions(Form.SelectNodes("//input"), true);
            Assert.Equal("lt", Strict.Name);
            Assert.Equal(new[] { "reg", "feat" }, Strict.Values);
            Assert.Equal("feat", Strict.FreeValue);
            Assert.True(Strict.HasFreeOption);

            HtmlNode Table = Parse("<table><tr><td><input type='radio' name='x' value='a'></td><td><img src='_paid_.gif'> Paid</td></tr>" +
                "<tr><td><input type='radio' name='x' value='b'></td><td>No fee <img src='_paid_.gif'></td></tr></table>", "//table");
            Assert.False(new RadioOptions(Table.SelectNodes("//input"), true).HasFreeOption);
            Assert.Equal("a", new RadioOptions(Table.SelectNodes("//input"), false).FreeValue);
            Assert.False(new RadioOptions(null, false).HasFreeOption);
        }

        [Fact]
        public void SpinnerSettingsSaveAndLoadWithFallbacks()
        {
            string File = TempFile();
            var Config = new XmlConfig(File);
            var Settings = new SpinnerChiefData { SpinType = SpinnerChiefData.T_SPIN.CLEAN_COPY, AutoSpin = SpinnerChiefData.T_AUTO_SPIN.ONLY_IN_BRACKETS,
                IPAndPort = "127.0.0.1:9000", UserName = "u", Password = "p", SpinFrequency = SpinnerChiefData.T_SPIN_FREQUENCY.EVERY_THIRD_WORD,
                Original = SpinnerChiefData.T_ORIGINAL.KEEP_ORIGINAL_WORD, WordsCount = -2, ProtectHtml = SpinnerChiefData.T_PROTECT_HTML.DO_NOT_PROTECT,
                SpinHtml = SpinnerChiefData.T_SPIN_HTML.DO_NOT_SPIN, WordQuality = SpinnerChiefData.T_WORD_QUALITY.FAVOURITE, Thesaurus = "127.0.0.1:9001" };
            Settings.Save(Config);
            Assert.True(Config.AutoSave);
            var Loaded = new SpinnerChiefData();
            Loaded.LoadFrom(new XmlConfig(File));
            foreach (var Property in typeof(SpinnerChiefData).GetProperties())
            {
                Assert.True(Equals(Property.GetValue(Settings), Property.GetValue(Loaded)), Property.Name);
            }
            Assert.True(Loaded.OKToUse);

            var Odd = new XmlConfig(TempFile()) { AutoSave = false };
            Odd["WordQuality"] = "09";
            Odd["SpinFrequency"] = "7";
            Odd["WordsCount"] = "five";
            var Fallback = new SpinnerChiefData { WordQuality = SpinnerChiefData.T_WORD_QUALITY.GOOD, WordsCount = 1 };
            Fallback.LoadFrom(Odd);
            Assert.Equal(SpinnerChiefData.T_WORD_QUALITY.FAVOURITE, Fallback.WordQuality);
            Assert.Equal(SpinnerChiefData.T_SPIN_FREQUENCY.EVERY_FOURTH_WORD, Fallback.SpinFrequency);
            Assert.Equal(5, Fallback.WordsCount);
            Assert.Equal(SpinnerChiefData.T_AUTO_SPIN.ALL, Fallback.AutoSpin);
            Assert.Equal("127.0.0.1:1775", Fallback.IPAndPort);
            Assert.Equal("127.0.0.1:1843", Fallback.Thesaurus);
            Assert.False(Fallback.OKToUse);
        }
    }
}
