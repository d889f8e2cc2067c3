using System.Runtime.CompilerServices;
using MelonLoader;

// MelonLoader finds the mod class through this attribute.
[assembly: MelonInfo(typeof(SurvivalMod.SurvivalMod), SurvivalMod.BuildInfo.Name, SurvivalMod.BuildInfo.Version, SurvivalMod.BuildInfo.Author, SurvivalMod.BuildInfo.DownloadLink)]
[assembly: InternalsVisibleTo("SurvivalMod.Tests")]
