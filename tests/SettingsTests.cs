/*
 * Covers several stored settings. The module list enables one module per shared group and saves
 * the enabled IDs. Custom field captions are saved over their definitions. Printer settings
 * round-trip as XML. Label printer settings are read from application data rows.
 */
using System;
using System.Linq;
using MELDADEX.APP.BO;
using MELDADEX.APP.DB;
using Xunit;

namespace MELDADEX.APP.Tests
{
    public class SettingsTests
    {
        private static recSysAppModule[] Modules()
        {
            // Modules 1 and 2 share group 10 and module 3 is alone in 20; only module 1 is flagged
            // on by default.
            return new[]
            {
                new recSysAppModule(1, 10, "Sales", "1.0", true),
                new recSysAppModule(2, 10, "Sales Pro", "2.0", false),
                new recSysAppModule(3, 20, "Stock", "1.0", false),
            };
        }

        private static bool[] Enabled(boSysApplication app)
        {
            return app.List.Cast<borSysAppModule>().Select(m => m.Enabled).ToArray();
        }

        [Fact]
        public void OneModuleOfAKindIsEnabledAndSaved()
        {
            RootContext ctx = Db.Context();
            boSysApplication app = new boSysApplication(ctx);

            app.Init(Modules());
            // Nothing is saved yet, so GetModules returns null and Init enables from the default
            // flags.
            Assert.Null(boSysApplication.GetModules(ctx));
            Assert.Equal(new[] { true, false, false }, Enabled(app));

            ((borSysAppModule)app.List[1]).Enabled = true;
            ((borSysAppModule)app.List[2]).Enabled = true;
            // Enabling module 2 turns off module 1 in its group, while module 3 stays on in its
            // own group.
            Assert.Equal(new[] { false, true, true }, Enabled(app));
            Assert.True(((borSysAppModule)app.List[1]).HasChanges());
            app.Save();

            // Save stores only the enabled IDs, and a later Init applies them over the defaults.
            Assert.Equal(new[] { 2, 3 }, boSysApplication.GetModules(ctx));
            boSysApplication again = new boSysApplication(ctx);
            again.Init(Modules());
            Assert.Equal(new[] { false, true, true }, Enabled(again));

            ((borSysAppModule)again.List[2]).Enabled = false;
            again.Save();
            again.Init(Modules());
            Assert.Equal(new[] { false, true, false }, Enabled(again));
        }

        [Fact]
        public void CustomFieldCaptionsAreStoredOverTheirDefinitions()
        {
            RootContext ctx = Db.Context();
            boCustomField cf = LoadCustomFields(ctx);
            ((horCustomField)cf.List[1]).Caption = "Colour";
            ((horCustomField)cf.ListSupplier[0]).Caption = "Maker";
            ((horCustomField)cf.ListItem[0]).Caption = "Shelf";
            Assert.True(cf.Save());
            Assert.False(cf.HasChanges());
            // Extra style-9 rows added under the caption keys after saving leave the saved
            // captions intact when reloaded.
            boSysAppData.Update(ctx, 101100003, new recSysAppData { Style = 9, Text = "Gone", Data = "Old" });
            boSysAppData.Update(ctx, 101100004, new recSysAppData { Style = 9, Text = "Gone", Data = "Old" });

            boCustomField back = LoadCustomFields(ctx);
            Assert.Equal(new[] { "Text 1", "Colour" }, back.List.Cast<horCustomField>().Select(f => f.Caption));
            Assert.Equal("Maker", ((horCustomField)back.ListSupplier[0]).Caption);
            Assert.Equal("Shelf", ((horCustomField)back.ListItem[0]).Caption);
            Assert.Equal(101100003, back.ID);

            boCustomField bare = new boCustomField(ctx);
            bare.Load(101100003);
            // A load without definitions lists the stored rows themselves, styles 1 and 2 from the
            // save plus the added 9.
            Assert.Equal(new[] { 1, 2, 9 }, bare.List.Cast<horCustomField>().Select(f => f.Style));
            // A null definition array leaves ListItem empty.
            bare.Load(101100005, null);
            Assert.Empty(bare.ListItem);
        }

        private static boCustomField LoadCustomFields(RootContext ctx)
        {
            boCustomField cf = new boCustomField(ctx);
            // The named definitions fill List; loading 101100003 then lays stored captions over
            // them. Keys 101100004 and 101100005 fill ListSupplier and ListItem.
            cf.Load("Items", new[] { new rrCustomFieldDat("CustomText1", "Text 1", 1), new rrCustomFieldDat("CustomText2", "Text 2", 2) });
            cf.Load(101100003);
            cf.Load(101100004, new[] { new rrCustomFieldDat("S5", "Supplier", 5), null });
            cf.Load(101100005, new[] { new rrCustomFieldDat("I7", "Item", 7) });
            return cf;
        }

        [Fact]
        public void PrinterSettingsAreSavedAsXmlAndLoadedBack()
        {
            RootContext ctx = Db.Context();
            boPrinterSettings ps = new boPrinterSettings(ctx);

            ps.Load(88);
            // Values are set through the underscore fields; back.HasChanges later shows a reload
            // starts unchanged.
            ps._PrinterName = "Zebra";
            ps._Height = "40";
            ps._Width = "60";
            Assert.StartsWith("<PrinterSettings", ps.Encode());
            Assert.True(ps.Save());

            boPrinterSettings back = new boPrinterSettings(ctx);
            back.Load(88);
            Assert.Equal(new[] { "Zebra", "40", "60" }, new[] { back.PrinterName, back.Height, back.Width });
            Assert.Equal(88, back.ID);
            Assert.False(back.HasChanges());

            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml(ps.Encode());
            // A missing element reads as an empty string.
            Assert.Equal("", back.ReadXMLValue(doc, "Missing"));

            back.Load("Label", new[] { new rrPrinterSettingsDat("F1", "Field", 3), null });
            boPrinterSettings.horPrinterSettings row = (boPrinterSettings.horPrinterSettings)back.List[0];
            row.Caption = "Renamed";
            // Setting Caption also sets ID, while Name and Style come from the definition's first
            // and third values.
            Assert.Equal(new object[] { "Renamed", "F1", 3 }, new object[] { row.ID, row.Name, row.Style });
        }

        [Fact]
        public void LabelPrinterSettingsReadTheirRows()
        {
            RootContext ctx = Db.Context();
            // One row is stored under the label key with style 17; Storage.Get reads it back with
            // Data as the row's Name.
            boSysAppData.Update(ctx, LabelPrinterSettings.KEY, new recSysAppData { Style = 17, Text = "SubDescription2", Data = "Colour" });

            LabelPrinterSettings labels = ctx.Storage.Get<LabelPrinterSettings>();
            rrPrinterSettingsDat row = (rrPrinterSettingsDat)labels.List[0];
            Assert.Equal(new object[] { "SubDescription2", "Colour", 17 }, new object[] { row.Text, row.Name, row.Style });
            Assert.Equal("CustomText2", labels.CustomText(2));
            Assert.Equal("CustomNumber1", labels.CustomNumber(1));
            Assert.Equal("CustomDate3", labels.CustomDate(3));

            rrPrinterSettingsDat[] fields = bomLabelPrinterSetting.GetCustomFieldsItem();
            // The item custom fields take styles 16 to 18, the first with text SubDescription1 and
            // the matching FieldSubDescription name.
            Assert.Equal(new[] { 16, 17, 18 }, fields.Select(f => f.Style));
            Assert.Equal("SubDescription1", fields[0].Text);
            Assert.Equal(rhSysPrinterSettings.FieldSubDescription(1), fields[0].Name);
            Assert.Empty(bomLabelPrinterSetting.GetPrinterSettings(1));
        }
    }
}
