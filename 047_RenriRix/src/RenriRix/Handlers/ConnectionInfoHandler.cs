/*
 * Fills in the defaults and derived fields of a connection info object, and resolves which URL it
 * should open. CompleteDalneNexConnectionInfo overwrites the user hash and defaults the language,
 * application and controller version. It then keeps ApplicationInfo and the AppVersion string in
 * step, rebuilds the platform list, and normalizes the discipline and part-class filters. Finally
 * it seeds the runtime telemetry records from the same object. Telemetry seeding runs last because
 * it reads the language and application info set in the earlier steps, and any failure there is
 * logged rather than thrown. GetTargetUrl is independent and only reads the landing page and
 * sub-page fields.
 */
using RenriRix.Data;
using RenriRix.Data.Report;
using RenriRix.Enums;
using RenriRix.Exceptions;
using RenriRix.Extensions;
using RenriRix.Factories;
using RenriRix.Utils;
using MagiQpdSrv;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace RenriRix.Handlers
{
   public static class ConnectionInfoHandler
   {
      /// <summary>
      /// Mutates the passed object in place and returns nothing. An MCCException from inside is
      /// rethrown unchanged; any other exception is wrapped under
      /// ErrorCompleteConnectionInfoFailed, so callers only ever see MCCException from here.
      /// </summary>
      public static void CompleteDalneNexConnectionInfo( DalneNexConnectionInfo info )
      {
         try
         {
            // The hash always comes from configuration, so a value the caller already set on the
            // object is replaced.
            info.UserIdHash = ConfigManager.UserIdHash;


            if( string.IsNullOrEmpty( info.Language ) )
            {
               info.Language = ConfigManager.Culture.DefaultLanguage;
            }
            if( string.IsNullOrEmpty( info.Application ) )
            {
               info.Application = "belvilix";
            }
            if( string.IsNullOrEmpty( info.ControllerVersion ) )
            {
               info.ControllerVersion = AssemblyInfoHandler.AssemblyVersion.ToString( 3 );
            }

            // Two directions: with no ApplicationInfo, one is built from Application and the
            // parsed AppVersion; with an existing one and no AppVersion, the string is rebuilt
            // from it, e.g. Platform "MC" and Version 240 give "MC240".
            if( info.ApplicationInfo == null )
            {
               info.ApplicationInfo = new ApplicationInfo() { ID = info.Application };

               if( !string.IsNullOrEmpty( info.AppVersion ) )
               {
                  // Takes the first run of letters only, so "MC240" gives Platform "MC"; a string
                  // with no letters yields an empty Platform.
                  var m = Regex.Match( info.AppVersion, "[a-zA-Z]+" );
                  info.ApplicationInfo.Platform = m.Value;

                  // Takes the first run of digits, so "MC240" gives 240. With no digits m.Value is
                  // empty and int.Parse throws; the general catch below then wraps that as a
                  // completion failure.
                  m = Regex.Match( info.AppVersion, "[0-9]+" );
                  info.ApplicationInfo.Version = int.Parse( m.Value );
               }
            }
            else if( string.IsNullOrEmpty( info.AppVersion ) && info.ApplicationInfo.Version > 0 &&
                     !string.IsNullOrEmpty( info.ApplicationInfo.Platform ) )
            {
               info.AppVersion = info.ApplicationInfo.Platform + info.ApplicationInfo.Version;
            }

            // Rebuilt from scratch on every call, so calling this method twice does not pile up
            // duplicate extra platforms; if Platform is null the list holds a single null.
            info.ApplicationInfo.Platforms = new List<string> { info.ApplicationInfo.Platform };

            // Only for objects that pass the IsBelviLixUser check, one extra platform code is
            // appended after the primary one for the three platform values tested below; any other
            // platform keeps the single-entry list.
            if( info.IsBelviLixUser() )
            {
               if( info.ApplicationInfo.Platform == "MRV" )
               {
                  info.ApplicationInfo.Platforms.Add( "MCRV" );
               }
               else if( info.ApplicationInfo.Platform == "MC" || info.ApplicationInfo.Platform == "MCE" )
               {
                  info.ApplicationInfo.Platforms.Add( "MCAC" );
               }
               else if( info.ApplicationInfo.Platform == "MCBRX" )
               {
                  info.ApplicationInfo.Platforms.Add( "MCBRX" );
               }
            }

            if( info.Disciplines != null )
            {
               // ANY is removed, so the list holds only specific disciplines. An empty result is
               // turned into null and the single Discipline field is left as it was; otherwise
               // Discipline is set to ANY next to the specific list. Part classes below follow the
               // same rule.
               info.Disciplines.RemoveAll( d => d == disciplineId.ANY );
            }

            if( info.Disciplines == null ||
                info.Disciplines.Count == 0 )
            {
               info.Disciplines = null;
            }
            else
            {
               info.Discipline = disciplineId.ANY;
            }

            if( info.PartClasses != null )
            {
               info.PartClasses.RemoveAll( d => d == partClassId.ANY );
            }

            if( info.PartClasses == null ||
                info.PartClasses.Count == 0 )
            {
               info.PartClasses = null;
            }
            else
            {
               info.PartClass = partClassId.ANY;
            }

            TryUpdatePlatformAndBelviLixInfosIfNotFilled( info );
         }
         catch( MCCException )
         {
            throw;
         }
         catch( Exception ex )
         {
            throw MCCExceptionFactory.CreateMCCException(
               ResourceCode.ErrorCompleteConnectionInfoFailed,
               ex,
               "An exception occurred when attempting to CompleteDalneNexConnectionInfo." );
         }
      }

      /// <summary>
      /// Precedence: an explicit LandingPageUrl, else the endpoint for LandingPageKey, else the
      /// search endpoint; that last one is also used when the key lookup returns null. SubPage is
      /// appended verbatim with no separator, and a blank or whitespace-only SubPage is ignored.
      /// </summary>
      public static string GetTargetUrl( DalneNexConnectionInfo info )
      {
         string url = info.LandingPageUrl ?? ( info.LandingPageKey != null
            ? ConfigManager.Endpoint.GetUrl( info.LandingPageKey )
            : null ) ?? ConfigManager.Endpoint.GetUrl( DalneNexUrl.DalneNexSearch );

         string targetUrl = url;
         if( !String.IsNullOrWhiteSpace( info.SubPage ) )
         {
            targetUrl += info.SubPage;
         }

         return targetUrl;
      }

      /// <summary>
      /// Wraps the telemetry update so any exception is only logged as a WARNING and never reaches
      /// CompleteDalneNexConnectionInfo.
      /// </summary>
      private static bool TryUpdatePlatformAndBelviLixInfosIfNotFilled( DalneNexConnectionInfo info )
      {
         try
         {
            UpdatePlatformAndBelviLixInfosIfNotFilled( info );

            return true;
         }
         catch( Exception ex )
         {
            string msg = "An exception occurred when attempting to update BelviLix info for telemetry based on connection info. " + ex;
            ErrorHandler.LogError( msg, ErrorLevel.WARNING );

            return false;
         }
      }

      private static void UpdatePlatformAndBelviLixInfosIfNotFilled( DalneNexConnectionInfo info )
      {
         if( info == null || info.ApplicationInfo == null )
         {
            return;
         }

         // Acts only when neither runtime record has been set yet, so the first completed
         // connection info decides both records and later calls leave them unchanged.
         if( ConfigManager.Runtime.BelviLix == null &&
             ConfigManager.Runtime.Platform == null &&
             info.ApplicationInfo != null )
         {
            // The product code is the primary Platform; only when that is null is the platform
            // list searched for a recognized code.
            string magiProduct = info.ApplicationInfo.Platform ??
                                 info.ApplicationInfo.Platforms
                                    .FirstOrDefault( p => p == "MRV" || p == "MC" || p == "MBC" );
            bool isRevit = magiProduct == "MRV";
            bool isAutoCAD = magiProduct == "MC";
            bool isBricsCAD = magiProduct == "MBRX";

            if( ConfigManager.Runtime.BelviLix == null )
            {
               // GetCultureInfo throws for a name it does not know; the wrapper above catches
               // that, so neither record is stored in that case.
               var info2 = new ReportApplicationInfo
               {
                  Type = isRevit
                     ? AppType.BelviLixForRevit
                     : isAutoCAD
                        ? AppType.BelviLixForAutoCAD
                        : isBricsCAD
                           ? AppType.BelviLixForBricsCAD
                           : AppType.NotSpecified,
                  Culture = CultureInfo.GetCultureInfo( info.Language ),
                  Title = "BelviLix for " + ( isRevit
                     ? "Revit"
                     : isAutoCAD
                        ? "AutoCAD"
                        : isBricsCAD
                           ? "BricsCAD"
                           : "Unknown" ),
                  Version = IntToBelviLixVersion( info.ApplicationInfo.Version )
               };
               ConfigManager.Runtime.BelviLix = info2;
            }

            if( ConfigManager.Runtime.Platform == null )
            {
               var type = isRevit
                  ? AppType.Revit
                  : isAutoCAD
                     ? AppType.AutoCAD
                     : isBricsCAD
                        ? AppType.BelviLixForBricsCAD
                        : AppType.NotSpecified;
               var platformInfo = new ReportApplicationInfo
               {
                  Type = type,
                  Culture = CultureInfo.GetCultureInfo( info.Language ),
                  Title = type.ToString(),
                  Version = PlatformStrToVersion( info.Platform )
               };
               ConfigManager.Runtime.Platform = platformInfo;
            }
         }
      }

      /// <summary>
      /// Reads a three-digit number as tens for the year offset and the last digit as minor. For
      /// example, 240 gives 24 and 0, so 2024.0, and 235 gives 2023.5. Values outside 100..999
      /// return null.
      /// </summary>
      private static Version IntToBelviLixVersion( int versionNumber )
      {
         if( ( versionNumber >= 100 ) && ( versionNumber <= 999 ) )
         {
            int yearOffset = versionNumber / 10;
            int minor = versionNumber - ( yearOffset * 10 );

            return new Version( 2000 + yearOffset, minor );
         }

         return null;
      }

      /// <summary>
      /// Lowercases the string first, so prefix matching ignores case. Exactly four characters must
      /// follow the prefix, e.g. "Revit_2024" gives 2024.0.0 while "revit_24" matches no branch and
      /// gives null; non-numeric digits also give null.
      /// </summary>
      private static Version PlatformStrToVersion( string platform )
      {
         if( !String.IsNullOrEmpty( platform ) )
         {
            platform = platform.ToLower();

            string revitPrefix = "revit_";
            if( platform.StartsWith( revitPrefix ) && platform.Length == revitPrefix.Length + 4 )
            {
               if( !Int32.TryParse( platform.Substring( revitPrefix.Length, 4 ), out var year ) )
               {
                  return null;
               }

               return new Version( year, 0, 0 );
            }

            string autocadPrefix = "autocad_";
            if( platform.StartsWith( autocadPrefix ) && platform.Length == autocadPrefix.Length + 4 )
            {
               if( !Int32.TryParse( platform.Substring( autocadPrefix.Length, 4 ), out int year ) )
               {
                  return null;
               }

               return AutoCADYearToVersion( year );
            }

            string bricscadPrefix = "bricscad_";
            if( platform.StartsWith( bricscadPrefix ) && platform.Length == bricscadPrefix.Length + 4 )
            {
               if( !Int32.TryParse( platform.Substring( bricscadPrefix.Length, 4 ), out int year ) )
               {
                  return null;
               }

               return new Version( year, 0, 0 );
            }
         }

         return null;
      }

      /// <summary>
      /// A fixed lookup from release year to version number; for example, 2021 gives 24.0.0. Any
      /// year outside 2016..2025 returns null.
      /// </summary>
      private static Version AutoCADYearToVersion( int year )
      {
         switch( year )
         {
            case 2016:
               return new Version( 20, 1, 0 );

            case 2017:
               return new Version( 21, 0, 0 );

            case 2018:
               return new Version( 22, 0, 0 );

            case 2019:
               return new Version( 23, 0, 0 );

            case 2020:
               return new Version( 23, 1, 0 );

            case 2021:
               return new Version( 24, 0, 0 );

            case 2022:
               return new Version( 24, 1, 0 );

            case 2023:
               return new Version( 24, 2, 0 );

            case 2024:
               return new Version( 24, 3, 0 );

            case 2025:
               return new Version( 25, 0, 0 );

            default:
               return null;
         }
      }
   }
}
