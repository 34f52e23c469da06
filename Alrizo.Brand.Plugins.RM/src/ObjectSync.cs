/*
 * Turns records from the point-of-sale tables into Alrizo schedule and timecard objects.
 * SchedulesHelpers reads a page-schedule table once into a dictionary keyed by group schedule id.
 * GetSchedulesForId then answers from that dictionary without rereading the table, so
 * LoadSchedules must run first. TimeCardHelpers builds one timecard from the current login record.
 * It queries the break table for that login and looks up break types to split the shift into
 * break, overtime and regular work segments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Apollo;

namespace Alrizo.Brand.Plugins
{
	/// <summary>
	/// Members are numbered from 0 in the order written, so None is 0 and Customer is 18; inserting
	/// or reordering members changes the numbers of every member after it.
	/// </summary>
	public enum ObjectSyncType
	{
		None,
		Tax,
		Table,
		Section,
		Schedule,
		Sale,
		RevenueClass,
		RevenueCenter,
		Order,
		Menu,
		MediaType,
		Item,
		Employee,
		Discount,
		Department,
		CashTransaction,
		Timecard,
		Job,
		Customer
	}

    public class SchedulesHelpers
    {
        //scheduleId : key
        //List<schedule> : value
        //store schedule for reusing multiple time for corresponding pageid
        public Dictionary<string, List<Alrizo.Objects.Schedule>> schedules; 

        public SchedulesHelpers()
        {
            schedules = new Dictionary<string, List<Alrizo.Objects.Schedule>>();
        }

        /// <summary>
        /// Rebuilds the cache from the whole table: it clears it, walks the records from the top
        /// and groups them by GRP_SCHED. A record whose parsing throws inside the try is logged and
        /// dropped without stopping the walk.
        /// </summary>
        public void LoadSchedules(ApolloTable tblPageSchd)
        {
            schedules.Clear();
            tblPageSchd.GoTop();
            while (!tblPageSchd.EOF())
            {
                var schdId = tblPageSchd.GetTrimString(PAGESCHDFields.GRP_SCHED);
                var freq = (int)tblPageSchd.GetInteger(PAGESCHDFields.TASK_FREQ);
                if (!string.IsNullOrEmpty(schdId) && schdId != "0")
                {
                    List<Alrizo.Objects.Schedule> lsSchd;
                    // A group's list is created and stored before its record is parsed, so a group
                    // whose records all fail still maps to an empty list.
                    if (!schedules.TryGetValue(schdId, out lsSchd))
                    {
                        lsSchd = new List<Alrizo.Objects.Schedule>();
                        schedules.Add(schdId, lsSchd);
                    }
                    try
                    {
                        var schd = new Alrizo.Objects.Schedule();
                        bool allowAdd = true;
                        var taskData = (int)tblPageSchd.GetInteger(PAGESCHDFields.TASK_DATA);
                        // The suffix is the 1-based position among the records kept so far: for
                        // group 12 the first kept record becomes 12_1 and the next 12_2. Dropped
                        // records take no number, because Count grows only on Add.
                        schd.Id = schdId + "_" + (lsSchd.Count + 1).ToString();
                        var sStart = tblPageSchd.GetTrimString(PAGESCHDFields.START_TIME);
                        var sEnd = tblPageSchd.GetTrimString(PAGESCHDFields.END_TIME);
                        // ParseExact with only a time format gives today's date, so StartTime and
                        // EndTime carry just a usable time of day, read as local time.
                        DateTime start = DateTime.ParseExact(sStart, RMConsts.DBF_TIME_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal).ToLocalTime();
                        DateTime end = DateTime.ParseExact(sEnd, RMConsts.DBF_TIME_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal).ToLocalTime();
                        schd.StartTime = start;
                        schd.EndTime = end;
                        // freq 0 gives daily, 1 weekly, 2 monthly and 3 a specific date; any other
                        // value leaves ScheduleType as this code found it, and the record is still
                        // added.
                        if (freq == 0)
                        {
							schd.ScheduleType = Alrizo.Objects.ScheduleType.Daily;
                        }
						if (freq == 1)
						{
							schd.ScheduleType = Alrizo.Objects.ScheduleType.Weekly;
							// taskData 0 to 6 casts straight to DayOfWeek, where 0 is Sunday and 6
							// is Saturday.
							if (taskData >= 0 && taskData <= 6)
							{
								schd.Day = (DayOfWeek)taskData;
							}
							else
							{
								allowAdd = false;
                                RMHelpers.RMLog("WARNING: Can not add weekly schedule " + schdId + ": Invalid frequency " + taskData);
                            }
						}
						if (freq == 2)
						{
							schd.ScheduleType = Alrizo.Objects.ScheduleType.Monthly;
							// Values from 0 through 31 are stored as the day of month; any other
							// value drops the record.
							if (taskData >= 0 && taskData <= 31)
							{
								schd.DayOfMonth = taskData;
							}
							else
							{
								allowAdd = false;
                                RMHelpers.RMLog("WARNING: Can not add monthly schedule " + schdId + ": Invalid frequency " + taskData);
                            }
						}
						if (freq == 3)
						{
							schd.ScheduleType = Alrizo.Objects.ScheduleType.Specific;
                            try
                            {
								// taskData is read as a whole-day OLE Automation date, so the time
								// part is midnight; a value outside the range FromOADate accepts
								// throws and drops the record.
								schd.SpecificDate = DateTime.FromOADate(taskData);
							}
							catch (Exception ex)
							{
								allowAdd = false;
                                RMHelpers.RMLog("WARNING: can not add schedule " + schdId + ": " + ex.Message);
                            }
							
						}

						if (allowAdd)
						{
							lsSchd.Add(schd);
						}
					}
					catch (Exception ex)
					{
                        RMHelpers.RMLog("WARNING: can not add schedule " + schdId + ": " + ex.Message);
					}
                }

                // The cursor advances on every path through the loop body, including skipped and
                // failed records, so the walk moves on to the next record.
                tblPageSchd.Skip(1);
            }

        }

        /// <summary>
        /// Returns the generated ids for one group, or an empty list for an empty, "0" or unknown
        /// id; results reflect the last LoadSchedules call.
        /// </summary>
        public List<string> GetSchedulesForId(string sScheduleId)
        {
            List<string> lsSchdIds = new List<string>();
            List<Alrizo.Objects.Schedule> lsSchd;
            if (!string.IsNullOrEmpty(sScheduleId) && sScheduleId != "0")
            {
                if (schedules.TryGetValue(sScheduleId, out lsSchd))
                {
                    foreach (var schd in lsSchd)
                    {
                        lsSchdIds.Add(schd.Id);
                    }
                }
            }
            return lsSchdIds;
        }
	}

	public static class TimeCardHelpers
	{
		/// <summary>
		/// Reads the current record of tblLogin, so the caller positions it first; an empty table
		/// gives null. The break table's query is replaced by this call.
		/// </summary>
		public static Alrizo.Objects.Timecard GetTimecard(ApolloTable tblLogin, ApolloTable tblBreak, ApolloTable tblBreakType)
		{
			if (tblLogin.RecCount() == 0)
			{
				return null;
			}
			var timecard = new Alrizo.Objects.Timecard();
			timecard.Id = tblLogin.TableName + "_" + tblLogin.GetTrimString(LOGINFields.LOGIN_REF);
			timecard.EmployeeId = tblLogin.GetTrimString(LOGINFields.EMP_NO);
			timecard.JobId = tblLogin.GetTrimString(LOGINFields.JCLASS);
			timecard.Tips.AdjustedTips = 0;
			timecard.Tips.CashTips = RMHelpers.AlrizoPrice(tblLogin.GetDouble(LOGINFields.CASH_TIPS));
			// Credit tips are REAL_TIPS less CASH_TIPS before AlrizoPrice: 25.00 real and 10.00
			// cash gives 15.00.
			timecard.Tips.CreditTips = RMHelpers.AlrizoPrice(tblLogin.GetDouble(LOGINFields.REAL_TIPS) - tblLogin.GetDouble(LOGINFields.CASH_TIPS));
			timecard.Tips.TotalTips = timecard.Tips.AdjustedTips + timecard.Tips.CashTips + timecard.Tips.CreditTips;
			// Each session key is removed and then added, so its value comes from this login
			// record.
			timecard.RemoveMeta(LOGINFields.IN_SESS);
			timecard.AddMeta(LOGINFields.IN_SESS, LOGINFields.IN_SESS, Alrizo.Objects.MetadataType.Number, tblLogin.GetInteger(LOGINFields.IN_SESS).ToString());
			timecard.RemoveMeta(LOGINFields.OUT_SESS);
			timecard.AddMeta(LOGINFields.OUT_SESS, LOGINFields.OUT_SESS, Alrizo.Objects.MetadataType.Number, tblLogin.GetInteger(LOGINFields.OUT_SESS).ToString());
			
			int hourlyRate = RMHelpers.AlrizoPrice(tblLogin.GetDouble(LOGINFields.HRLY_RATE));
			var sOutTime = tblLogin.GetTrimString(LOGINFields.OUT_TIME);

			var timeIn = RMHelpers.GetDateTimeFromDBF(tblLogin, LOGINFields.IN_DATE, LOGINFields.IN_TIME);
			// MinValue marks a shift with no OUT_TIME; TimeOut is then left unset and no segments
			// are built.
			var timeOut = DateTime.MinValue;
			if (!string.IsNullOrEmpty(sOutTime))
			{
				timeOut = RMHelpers.GetDateTimeFromDBF(tblLogin, LOGINFields.OUT_DATE, LOGINFields.OUT_TIME);
			}

			timecard.TimeIn = timeIn;
			if (timeOut != DateTime.MinValue)
			{
				timecard.TimeOut = timeOut;
			}

			
			int totalSeconds = RMHelpers.GetDurationInSeconds(timeIn, timeOut);
			int totalBreakTime = 0;

			if (timeOut != DateTime.MinValue)
			{
				// Limits tblBreak to breaks whose login reference equals this record's LOGIN_REF.
				tblBreak.Query(string.Format("{0}=={1}", BREAKFields.LOGIN_REF, tblLogin.GetInteger(LOGINFields.LOGIN_REF)));

				double otHours = tblLogin.GetDouble(LOGINFields.OT_HOURS);
				// Overtime hours become whole seconds: 1.5 hours gives 5400.
				int otSeconds = (int)Math.Round(otHours * 3600);
				int otRate = RMHelpers.AlrizoPrice(tblLogin.GetDouble(LOGINFields.OT_RATE));
				int otTotal = RMHelpers.AlrizoPrice(otHours * tblLogin.GetDouble(LOGINFields.OT_RATE));

				if (tblBreak.QueryRecCount() > 0)
				{
					tblBreak.GoTop();

					while (!tblBreak.EOF())
					{
						var breakStart = DateTime.MinValue;
						var breakEnd = DateTime.MinValue;

						// Breaks without an end time are ignored, as are breaks whose duration is
						// not positive.
						if (!string.IsNullOrEmpty(tblBreak.GetTrimString(BREAKFields.END_TIME)))
						{
							breakStart = RMHelpers.GetDateTimeFromDBF(tblBreak, BREAKFields.START_DATE, BREAKFields.START_TIME);
							breakEnd = RMHelpers.GetDateTimeFromDBF(tblBreak, BREAKFields.END_DATE, BREAKFields.END_TIME);

							int seconds = RMHelpers.GetDurationInSeconds(breakStart, breakEnd);
							if (seconds > 0)
							{
								bool breakPaid = tblBreak.GetBoolean(BREAKFields.BRK_PAID);
								var brkType = (int)tblBreak.GetInteger(BREAKFields.BRK_TYPE);
                                if(breakPaid == true && brkType > 0)
                                {
									tblBreakType.GoTop();
									tblBreakType.Locate(string.Format("{0}=={1}", BRKTYPEFields.BRK_TYPE, brkType), 0, false);
                                    // The type is checked again after Locate, so a limit applies
                                    // only when the current record has the wanted type.
                                    if (tblBreakType.GetInteger(BRKTYPEFields.BRK_TYPE) == brkType)
                                    {
										if(tblBreakType.GetBoolean(BRKTYPEFields.BRK_PAID) == true)
										{
											// BRK_LEN is multiplied by 60, so 15 gives a limit of
											// 900 seconds; a limit of 0 means the break is not
											// split.
											int timeLimit = 60 * ((int)tblBreakType.GetInteger(BRKTYPEFields.BRK_LEN));
											if (timeLimit > 0)
											{
												// A 1200-second paid break with a 900-second limit
												// adds an unpaid 300-second segment and keeps 900
												// seconds as paid.
												if(seconds > timeLimit)
												{
													timecard.AddSegment(Guid.NewGuid().ToString(), Alrizo.Objects.TimecardSegmentType.Break, seconds - timeLimit, 0, 0);
													totalBreakTime += seconds - timeLimit;
													seconds = timeLimit;
												}
											}
										}
									}
                                }

								// The capped part counts toward totalBreakTime here, the unpaid
								// excess above, so neither stays inside the regular work segment.
								totalBreakTime += seconds;

								// Paid breaks carry the hourly rate and seconds/3600 times that
								// rate, rounded: 900 seconds at 1200 gives 300. Unpaid breaks
								// carry 0 for both.
								timecard.AddSegment(Guid.NewGuid().ToString(), Alrizo.Objects.TimecardSegmentType.Break, seconds, breakPaid ? hourlyRate : 0, breakPaid ? (int)Math.Round((seconds/3600.0)*hourlyRate) : 0);
							}
						}

						tblBreak.Skip(1);
					}
				}

				// An overtime segment is added only when OT_HOURS is positive.
				if (otSeconds > 0)
				{
					timecard.AddSegment(Guid.NewGuid().ToString(), Alrizo.Objects.TimecardSegmentType.Work, otSeconds, otRate, otTotal);
				}

				// Regular work is the shift less breaks and overtime: 28800 seconds, 900 of breaks
				// and 3600 of overtime leave 24300, which at rate 1000 totals 6750.
				timecard.AddSegment(Guid.NewGuid().ToString(), Alrizo.Objects.TimecardSegmentType.Work, totalSeconds - totalBreakTime - otSeconds, hourlyRate, (int)Math.Round(((totalSeconds - totalBreakTime - otSeconds)/3600.0)*hourlyRate));
			}

			return timecard;
		}
	}

}
