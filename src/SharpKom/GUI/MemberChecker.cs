using System;
using System.Collections.Generic;
using SharpKom.Server;
using SharpKom.Requests;
using SharpKom.Types;

namespace SharpKom.GUI
{
    class MemberChecker
    {
        Server.Server server;
        uint persNo;

        ARRAY<Membership_11> memberships;
        Conference_10 personStat;

        public MemberChecker(Server.Server server, uint persNo)
        {
            this.server = server;
            this.persNo = persNo;

            // With no continuation, this first fetch only fills the memberships and personStat
            // fields.
            GetPersonMembershipAndConfStat(null);
        }

        void GetPersonMembershipAndConfStat(RequestAggregator.OnComplete continuation)
        {
            get_membership_11 reqGetMembership = GetMembershipRequest();
            get_conf_stat_10 reqGetConfstat = GetConfstatRequest();
            // Both requests go to one aggregator before either is sent, and the caller's
            // continuation is handed to that aggregator.
            new RequestAggregator(new Request[] { reqGetMembership, reqGetConfstat}, continuation);
            server.Send(reqGetMembership);
            server.Send(reqGetConfstat);
        }

        get_membership_11 GetMembershipRequest()
        {
            get_membership_11 request = new get_membership_11();
            request.person = (INT16)persNo;
            request.first = (INT16)0;
            // 32767 is the largest INT16 value, so this asks for as many memberships as the field
            // can express, starting at the first.
            request.no_of_confs = (INT16)32767;
            request.want_read_ranges = (BOOL)false;
            request.max_ranges = (INT32)0;

            request.Complete += new Request.OnComplete(reqGetMembership_Complete);
            return request;
        }

        get_conf_stat_10 GetConfstatRequest()
        {
            get_conf_stat_10 request = new get_conf_stat_10();
            // The person's number is used as a conference number here.
            request.conf_no = (INT16)persNo;

            request.Complete += new Request.OnComplete(reqGetConfstat_Complete);
            return request;
        }

        void reqGetMembership_Complete(Request request)
        {
            // Removal matches by target and method, so this handler runs once per request even
            // though a new delegate is built.
            request.Complete -= new Request.OnComplete(reqGetMembership_Complete);
            // On error the field keeps its earlier value, which may be left over from a previous
            // fetch.
            if(request.error.isError)
                return;

            get_membership_11 req = request as get_membership_11;
            memberships = req.response;
        }

        void reqGetConfstat_Complete(Request request)
        {
            request.Complete -= new Request.OnComplete(reqGetConfstat_Complete);
            if (request.error.isError)
                return;

            get_conf_stat_10 req = request as get_conf_stat_10;
            this.personStat = req.response;

            foreach (Aux_Item_10 item in req.response.aux_items)
            {
                if (item.TagAsEnum == Aux_Item_Tags.LYSK)
                {
                    try
                    {
                        get_uconf_stat_8 request1 = new get_uconf_stat_8();
                        request1.conference = (INT16)uint.Parse((string)item.data);
                      
                        server.Send(request1);

                    }
                    catch (FormatException)
                    {
                        //if the aux cannot be parsed it is not associated with an actual confId
                        continue;
                    }
                    
                }
            }
        }

        public void GetAdditionalConferences(List<uint> confNumbers, Action<uint> continuation)
        {
            // Each call refetches both results before deciding.
            GetPersonMembershipAndConfStat(delegate(Request[] _)
            {
                GetAdditionalConferences_Callback(confNumbers, continuation);
            });
        }

        /// <summary>
        /// Passes 0 if memberships are unknown or any listed conference is already a membership.
        /// Otherwise passes the first parseable LYSK aux item's number, falling back to persNo.
        /// </summary>
        public void GetAdditionalConferences_Callback(List<uint> confNumbers, Action<uint> continuation)
        {
            if (memberships == null)
            {
                continuation(0);
                return;
            }

            foreach (Membership_11 membership in memberships)
            {
                foreach (uint confNumber in confNumbers)
                {
                    if ((uint)membership.conference == confNumber)
                    {
                        continuation(0);
                        return;
                    }
                }
            }
          
            if (personStat == null)
            {
                continuation(this.persNo);
                return;
            }
            else
            {
                foreach (Aux_Item_10 item in personStat.aux_items)
                {
                    if (item.TagAsEnum == Aux_Item_Tags.LYSK)
                    {
                        try
                        {
                            continuation(uint.Parse(item.data.ToString()));
                            return;
                        }
                        catch (FormatException)
                        {
                            //if the aux cannot be parsed it is not associated with an actual confId
                            continue;
                        }
                    }
                }
                continuation(persNo);
            }
        }
    }
}
