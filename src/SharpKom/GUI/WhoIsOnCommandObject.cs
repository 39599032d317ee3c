/*
 * Builds a text table of the sessions logged on to a server and shows it in a display box.
 * StartWhoIsOn sends one dynamic who-is-on request. Its completion handler then creates four kinds
 * of follow-up request for each session: conference status, static session info, client name and
 * client version. It passes them, together with OnGetConfCompleted, to a RequestAggregator and
 * then sends them. OnGetConfCompleted is also called once straight away with no requests, so a
 * table of placeholders appears before any details arrive. The dynamic response is kept in a field
 * that both stages share, so rendering depends on the handler having stored it first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SharpKom.Requests;
using SharpKom.Types;

namespace SharpKom.GUI
{
   class WhoIsOnCommandObject
   {
      GenericTextDisplay displayBox;
      /// <summary>
      /// Set by who_is_on_Complete and read by every later render; each element becomes one row of
      /// the table.
      /// </summary>
      ARRAY<Dynamic_Session_Info_9> dynamicWhoIsOnResponse;
      SharpKom.Server.Server server;

      public void StartWhoIsOn(SharpKom.Server.Server server)
      {
         this.server = server;
         // The box is created before the request is sent, so it exists by the time the completion
         // handler writes into it.
         displayBox = new GenericTextDisplay("Who is online " + server.ServerName, "Users currently logged on to " + server.ServerName + "\nand what they are doing");
         who_is_on_dynamic_9 who_is_on_dynamic = new who_is_on_dynamic_9();
         who_is_on_dynamic.want_invisible = false;
         who_is_on_dynamic.want_visible = true;
         who_is_on_dynamic.active_last = 0;
         // The handler is attached before Send, so a completion raised during or right after
         // sending is not missed.
         who_is_on_dynamic.Complete += new Request.OnComplete(who_is_on_Complete);
         server.Send(who_is_on_dynamic);
      }

      void who_is_on_Complete(SharpKom.Requests.Request request)
      {
         // Detaches the handler so that the request object no longer holds a reference back to
         // this instance.
         request.Complete -= new Request.OnComplete(who_is_on_Complete);
         var who_is_on_dynamic = request as who_is_on_dynamic_9;
         System.Collections.Generic.List<Request> requests = new System.Collections.Generic.List<Request>();
         System.Collections.Generic.List<get_uconf_stat_8> get_uconfStatList = new System.Collections.Generic.List<get_uconf_stat_8>();
         System.Collections.Generic.List<get_static_session_info_9> get_staticSessionInfoList = new System.Collections.Generic.List<get_static_session_info_9>();
         System.Collections.Generic.List<get_client_name_6> get_clientNameList = new System.Collections.Generic.List<get_client_name_6>();
         System.Collections.Generic.List<get_client_version_6> get_clientVersionList = new System.Collections.Generic.List<get_client_version_6>();

         dynamicWhoIsOnResponse = who_is_on_dynamic.response;
         foreach (var dynamicSessionInfo in dynamicWhoIsOnResponse)
         {
            get_uconf_stat_8 get_uconf_stat;
            // A zero conference number gets no lookup; TypeConfNo prints "<Not in a conference>"
            // for zero without using the dictionary. The same conference can be queried more than
            // once when several sessions share it.
            if ((uint)dynamicSessionInfo.person != 0)
            {
               get_uconf_stat = new get_uconf_stat_8();
               get_uconf_stat.conference = dynamicSessionInfo.person;
               get_uconfStatList.Add(get_uconf_stat);
            }
            if ((uint)dynamicSessionInfo.working_conference != 0)
            {
               get_uconf_stat = new get_uconf_stat_8();
               get_uconf_stat.conference = dynamicSessionInfo.working_conference;
               get_uconfStatList.Add(get_uconf_stat);
            }
            // Every session gets these three requests, keyed by its session number, whatever its
            // conference fields hold.
            var get_static_session_info = new get_static_session_info_9();
            get_static_session_info.session_no = dynamicSessionInfo.session;
            get_staticSessionInfoList.Add(get_static_session_info);
            var get_client_name = new get_client_name_6();
            get_client_name.session = dynamicSessionInfo.session;
            get_clientNameList.Add(get_client_name);
            var get_client_version = new get_client_version_6();
            get_client_version.session = dynamicSessionInfo.session;
            get_clientVersionList.Add(get_client_version);
         }

         // With an empty array all four dictionaries stay empty. A session whose person is 5
         // therefore first shows "[5]", and its static and client columns show "-".
         OnGetConfCompleted(new Request[0]);
         requests.AddRange(get_uconfStatList.ConvertAll<Request>(i => i));
         requests.AddRange(get_staticSessionInfoList.ConvertAll<Request>(i => i));
         requests.AddRange(get_clientNameList.ConvertAll<Request>(i => i));
         requests.AddRange(get_clientVersionList.ConvertAll<Request>(i => i));
         // The aggregator receives the full list before any request in it is sent.
         new RequestAggregator(requests.ToArray(),OnGetConfCompleted);

         foreach (var get_uconfStat in get_uconfStatList)
         {
            server.Send(get_uconfStat);
         }

         foreach (var get_staticSessionInfo in get_staticSessionInfoList)
         {
            server.Send(get_staticSessionInfo);
         }

         foreach (var get_clientName in get_clientNameList)
         {
            server.Send(get_clientName);
         }
         foreach (var get_clientVersion in get_clientVersionList)
         {
            server.Send(get_clientVersion);
         }
         


      }

      /// <summary>
      /// Only requests without an error are stored, so a failed lookup leaves its column at the
      /// placeholder instead of stopping the render.
      /// </summary>
      private void OnGetConfCompleted(Request[] requests)
      {
         StringBuilder sb = new StringBuilder();
         var confStats = new Dictionary<uint, UConference_8>();
         var sessionInfos = new Dictionary<uint, Static_Session_Info_9>();
         var clientNames = new Dictionary<uint, string>();
         var clientVersions = new Dictionary<uint, string>();
         foreach (Requests.Request req in requests)
         {
            if (!req.error.isError)
            {
               if (req is get_uconf_stat_8)
               {
                  // Keyed by conference number; a duplicate request for the same conference
                  // overwrites the earlier entry.
                  confStats[(uint)(req as get_uconf_stat_8).conference] = (req as get_uconf_stat_8).response;
               }
               if (req is get_static_session_info_9)
               {
                  sessionInfos[(uint)(req as get_static_session_info_9).session_no] = (req as get_static_session_info_9).response;
               }
               if (req is get_client_name_6)
               {
                  clientNames[(uint)(req as get_client_name_6).session] = (req as get_client_name_6).response.ToString();
               }
               if (req is get_client_version_6)
               {
                  clientVersions[(uint)(req as get_client_version_6).session] = (req as get_client_version_6).response.ToString();
               }
            }
         }

         // The header has eleven fields, with the last two joined by a slash, which matches the
         // row format below.
         sb.AppendFormat("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}\t{9}/{10}\n",
              "session", "idleTime", "person", "working_conference", "what_am_i_doing",
              "connection_time", "hostname", "ident_user", "username", "ClientName", "Version");

         sb.AppendLine();
         sb.AppendLine("===================================================================================================================");

         // Rows follow the order of the dynamic response, not the order in which requests
         // completed. A session with no static info still gets a row.
         foreach (var dynamicSessionInfo in dynamicWhoIsOnResponse)
         {
            // idle_time is treated as seconds, so 3725 is shown as 01:02:05.
            var idleTimeSpan = new TimeSpan(0, 0, (int)(uint)dynamicSessionInfo.idle_time);
            Static_Session_Info_9 sessionInfo = null;
            if (sessionInfos.ContainsKey((uint)dynamicSessionInfo.session))
            {
               sessionInfo = sessionInfos[(uint)dynamicSessionInfo.session];
            }
            // Each of the four static-info columns falls back to "-" on its own whenever no static
            // info was stored for this session.
            sb.AppendFormat("{0}\t{1}\t{2}\t{3}\t{4}\t{5}\t{6}\t{7}\t{8}\t{9}/{10}\n",
               dynamicSessionInfo.session, idleTimeSpan.ToString(),
               TypeConfNo(confStats, (uint)dynamicSessionInfo.person),
               TypeConfNo(confStats, (uint)dynamicSessionInfo.working_conference),
               dynamicSessionInfo.what_am_i_doing,
               sessionInfo == null ? "-" : Conversions.ToDateTime(sessionInfo.connection_time, server.ServerProtocolVersion).ToString(),
               sessionInfo == null ? "-" : sessionInfo.hostname.ToString(),
               sessionInfo == null ? "-" : sessionInfo.ident_user.ToString(),
               sessionInfo == null ? "-" : sessionInfo.username.ToString(),
               TypeClientString(clientNames, (uint)dynamicSessionInfo.session),
               TypeClientString(clientVersions, (uint)dynamicSessionInfo.session));
            sb.AppendLine();
         }
         displayBox.SetMessage(sb.ToString());
      }

      /// <summary>
      /// Turns a conference number into a display string: zero gives a fixed label, an unknown
      /// number gives the number in brackets, such as "[42]", and a known one gives its name.
      /// </summary>
      private string TypeConfNo(Dictionary<uint, UConference_8> confStats, uint confNo)
      {
         if (confNo == 0)
         {
            return "<Not in a conference>";
         }
         if (!confStats.ContainsKey(confNo))
         {
            return "[" + confNo + "]";
         }
         return confStats[confNo].name.ToString();
      }
      /// <summary>
      /// Returns the stored client name or version for a session, or "-" when none was received.
      /// </summary>
      private string TypeClientString(Dictionary<uint, string> clientStrings, uint sessionNo)
      {
         if (!clientStrings.ContainsKey(sessionNo))
         {
            return "-";
         }
         return clientStrings[sessionNo];
      }
   }
}
