using System;
using RallaNex.BrateBex;

// The event bus demos print what each listener receives.
await UsKEvent_Demo.Main_Test1();
await UsKEvent_Demo.Main_Test2();

// One text of the library in the default language, then in English.
Console.WriteLine(KLanguageTools.KRead_Language<K_I18N_Standard_Body>().FileDownloadSuccessfully);
KLanguageSet.GetInstance().SetLanguage(KLanguage_Type.English);
Console.WriteLine(KLanguageTools.KRead_Language<K_I18N_Standard_Body>().FileDownloadSuccessfully);
