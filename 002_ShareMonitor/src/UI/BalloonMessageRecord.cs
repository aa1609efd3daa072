/*
 * Holds the data for one balloon notification: its type, icon, summary and detail text, and a uid
 * and numeric id used to find it later. It also holds a caption and a show flag, which the private
 * constructor derives from the type and the current ShareOptions settings. The public constructor
 * chains to the private one, then splits the given title and content into Summary and Detail.
 * Values are set only during construction and exposed read-only.
 */
using ShareMonitor.Data;
using System;
using System.Drawing;

namespace ShareMonitor.UI
{
   public class BalloonMessageRecord
   {
      public BalloonMessageType Type
      {
         get
         {
            return m_type;
         }
      }

      public Image Image
      {
         get
         {
            return m_image;
         }
      }

      public string Text
      {
         get
         {
            return m_text;
         }
      }

      public string Summary
      {
         get
         {
            return m_summary;
         }
      }

      public string Detail
      {
         get
         {
            return m_detail;
         }
      }

      public string UID
      {
         get
         {
            return m_uid;
         }
      }

      public long ID
      {
         get
         {
            return m_id;
         }
      }

      public bool IsShow
      {
         get
         {
            return m_isShow;
         }
      }

      /// <summary>
      /// Each type picks one of three caption resources and the ShareOptions switch that decides
      /// whether that category of balloon is shown. OpenFailed, Unknown and any other type without
      /// a case keep the initial values: an empty caption and m_isShow true.
      /// </summary>
      private BalloonMessageRecord(BalloonMessageType type, string uid, long id)
      {
         m_type = type;
         m_uid = uid;
         m_id = id;
         switch (type)
         {
            case BalloonMessageType.NoMonitor:
            case BalloonMessageType.NoFile:
            case BalloonMessageType.STCWaiting:
            case BalloonMessageType.SameUser:
            case BalloonMessageType.InvalidSlogHeader:
            case BalloonMessageType.Crash:
            case BalloonMessageType.InvalidBuild:
            case BalloonMessageType.VMemery:
            case BalloonMessageType.PMemery:
            case BalloonMessageType.DisNetwork:
            case BalloonMessageType.DiscSpace:
            case BalloonMessageType.SlowNetwork:
               m_text = Properties.Resources.StrNotification;
               m_isShow = ShareOptions.Notifications.IsShowGetNotification;
               break;
            case BalloonMessageType.SolvedNotification:
               m_text = Properties.Resources.StrNotification;
               m_isShow = ShareOptions.Notifications.IsShowResolved;
               break;
            case BalloonMessageType.GetRequest:
               m_text = Properties.Resources.StrEditingRequest;
               m_isShow = ShareOptions.EditingRequests.IsShowGetRequest;
               break;
            case BalloonMessageType.GrantedOrDenied:
               m_text = Properties.Resources.StrEditingRequest;
               m_isShow = ShareOptions.EditingRequests.IsShowGrantDeny;
               break;
            case BalloonMessageType.RLFailed:
               m_text = Properties.Resources.StrCentralFileAccess;
               m_isShow = ShareOptions.CentralFileAccess.IsShowRLFail;
               break;
            case BalloonMessageType.STCFailed:
               m_text = Properties.Resources.StrCentralFileAccess;
               m_isShow = ShareOptions.CentralFileAccess.IsShowSTCFail;
               break;
            case BalloonMessageType.RLCompleted:
               m_text = Properties.Resources.StrCentralFileAccess;
               m_isShow = ShareOptions.CentralFileAccess.IsShowRLComplete;
               break;
            case BalloonMessageType.STCCompleted:
               m_text = Properties.Resources.StrCentralFileAccess;
               m_isShow = ShareOptions.CentralFileAccess.IsShowSTCComplete;
               break;
            case BalloonMessageType.OpenFailed:
               break;
            case BalloonMessageType.CentralFileUpdated:
               m_text = Properties.Resources.StrNotification;
               m_isShow = ShareOptions.CentralFileAccess.IsShowOutDate;
               break;
         }
      }

      public BalloonMessageRecord
      (
         BalloonMessageType type,
         Image pic,
         string title,
         string content,
         string uid,
         long id
      ) : this(type, uid, id)
      {
         m_image = pic;
         // When only content is given, it becomes the Summary; e.g. title "" and content "Disk
         // full" give Summary "Disk full" and Detail "". Any other combination, both empty
         // included, keeps title as Summary and content as Detail.
         if ((string.Empty == title) && (string.Empty != content))
         {
            m_summary = content;
            m_detail = string.Empty;
         }
         else
         {
            m_summary = title;
            m_detail = content;
         }
      }

      /// <summary>
      /// Field initializers run before the constructor bodies, so these are the values a type
      /// without its own switch case keeps. For its own parameters,
      /// BalloonMessagesDlg.CloseBalloonMessage treats -1 and an empty string as "no id" and "no
      /// uid".
      /// </summary>
      private BalloonMessageType m_type = BalloonMessageType.Unknown;
      private Image m_image = null;
      private string m_text = string.Empty;
      private string m_summary = string.Empty;
      private string m_detail = string.Empty;
      private string m_uid = string.Empty;
      private long m_id = -1;
      private bool m_isShow = true;
   }
}
