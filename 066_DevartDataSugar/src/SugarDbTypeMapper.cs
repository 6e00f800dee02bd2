/*
 * Translates each SugarNativeType into the System.Data DbType used for it. Most native kinds,
 * including enums, links, ids and time, become DbType.String. Booleans, dates, date-times,
 * integers, floating-point and decimal kinds are the exceptions and get their own DbType. Any
 * value without a case throws NotSupportedException, so each new SugarNativeType member needs a
 * case here.
 */
using System;
using System.Data;
using Devart.Data.Sugar;

namespace Devart.Data.Sugar
{
  internal static class SugarDbTypeMapper
  {
    internal static DbType MapToDbType(SugarNativeType nativeType)
    {
      switch (nativeType)
      {
        // None is grouped with text, so an unset type yields String instead of reaching the
        // default throw.
        case SugarNativeType.None:
        case SugarNativeType.AssignedUserName:
        case SugarNativeType.Char:
        case SugarNativeType.VarChar:
        case SugarNativeType.Text:
        case SugarNativeType.LongText:
        case SugarNativeType.Html:
        case SugarNativeType.Json:
        case SugarNativeType.Email:
        case SugarNativeType.Enum:
        case SugarNativeType.MultiEnum:
        case SugarNativeType.RadioEnum:
        case SugarNativeType.Image:
        case SugarNativeType.link:
        case SugarNativeType.Name:
        case SugarNativeType.FullName:
        case SugarNativeType.Phone:
        case SugarNativeType.Relate:
        case SugarNativeType.TeamList:
        case SugarNativeType.Url:
        case SugarNativeType.Password:
        case SugarNativeType.CurrencyId:
        case SugarNativeType.File:
        case SugarNativeType.ParentType:
        case SugarNativeType.Parent:
        case SugarNativeType.PricingFormula:
        case SugarNativeType.String:
        case SugarNativeType.Timeperiod:
        // Time is treated as text here, unlike Date and DateTime, which get date types below.
        case SugarNativeType.Time:
        case SugarNativeType.Function:
        case SugarNativeType.Encrypt:
        case SugarNativeType.UserName:
        case SugarNativeType.ModifiedUserName:
        case SugarNativeType.Default:
        case SugarNativeType.IFrame:
        case SugarNativeType.DownloadLink:
        case SugarNativeType.Collection:
        case SugarNativeType.Tag:
        case SugarNativeType.TextArea:
        case SugarNativeType.Worklog:
        case SugarNativeType.MauticLink:
        case SugarNativeType.Widget:
        case SugarNativeType.ReverseFormula:
        case SugarNativeType.IndFloat:
        case SugarNativeType.AdjustedTargetCurrency:
        case SugarNativeType.EstimatedGrowthCal:
        case SugarNativeType.ProductMeasurementSystem:
        case SugarNativeType.EstimatedGrowthPerCal:
          return DbType.String;
        case SugarNativeType.Boolean:
          return DbType.Boolean;
        case SugarNativeType.Date:
          return DbType.Date;
        case SugarNativeType.DateTime:
        case SugarNativeType.DateTimeCombo:
          return DbType.DateTime;
        // ServiceEnddate is mapped to String even though it sounds like a date, so it does not
        // share Date's DbType.
        case SugarNativeType.ServiceEnddate:
          return DbType.String;
        case SugarNativeType.Id:
          return DbType.String;
        case SugarNativeType.Int:
        case SugarNativeType.Integer:
          return DbType.Int32;
        case SugarNativeType.Long:
        // ULong shares the signed Int64 type with Long.
        case SugarNativeType.ULong:
          return DbType.Int64;
        case SugarNativeType.Float:
          // Float maps to the 4-byte Single, while the Discount kinds below map to Double, so
          // changing one does not affect the other.
          return DbType.Single;
        case SugarNativeType.Discount:
        case SugarNativeType.DiscountAmount:
          return DbType.Double;
        case SugarNativeType.Decimal:
        case SugarNativeType.Currency:
          return DbType.Decimal;
        case SugarNativeType.CallRecording:
          return DbType.String;
        case SugarNativeType.FilterDef:
          return DbType.String;
        // DoNotCall is the only kind besides Boolean that maps to DbType.Boolean.
        case SugarNativeType.DoNotCall:
          return DbType.Boolean;
        case SugarNativeType.JackalPowerOrderButton:
          return DbType.String;
        case SugarNativeType.JackalButtonOppCreateButton:
          return DbType.String;
        // Autoincrement gets Int64, not the Int32 used for Int and Integer.
        case SugarNativeType.Autoincrement:
          return DbType.Int64;
        case SugarNativeType.HintAccountsetTargets:
          return DbType.String;
        case SugarNativeType.MultimergeRecords:
          return DbType.String;
        case SugarNativeType.Geocodestatus:
          return DbType.String;
        case SugarNativeType.E38TimeSaver:
          return DbType.String;
        case SugarNativeType.ContactName:
          return DbType.String;
        case SugarNativeType.ActionButton:
          return DbType.String;
        case SugarNativeType.BaseActivityLink:
          return DbType.String;
        case SugarNativeType.AddSurveyPagefield:
          return DbType.String;
        case SugarNativeType.TargetParentType:
          return DbType.String;
        case SugarNativeType.TargetParent:
          return DbType.String;
        default:
          // The message includes the enum value itself, so an unmapped member shows up by name, or
          // as a number if it has no name.
          throw new NotSupportedException(string.Format("Unexpected Native Sugar type '{0}'.", (object) nativeType));
      }
    }
  }
}
