/*
 * Checks check-in, check-out and day rollover on Attendance against the shared service data, which
 * is reset before each test. The first test checks in, then checks out twice, and expects one
 * check-out record. It then has a new Attendance read the details back through GetDetail and
 * expects the same types and times. The second test starts from a record dated yesterday.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarvoVel.Models;
using Xunit;

namespace GarvoVel.Tests
{
    [Collection("service")]
    public class AttendanceTests
    {
        public AttendanceTests(ServiceFixture service)
        {
            service.ResetData();
        }

        [Fact]
        public void CheckInThenCheckOutTwiceKeepsOneCheckOut()
        {
            Assert.Equal("", ServiceFixture.SignIn("zhangsan", "123456"));
            User user = User.CreateInstance();
            Attendance attendance = new Attendance();

            Assert.True(attendance.CheckInOut(user, 0));
            Assert.Equal((int)EnumAttendanceType.下班, attendance.CheckAttendanceType());
            Assert.True(attendance.CheckInOut(user, 1));
            // A second check-out still returns true but must not add a record, so the types stay 0
            // then 1.
            Assert.True(attendance.CheckInOut(user, 1));
            Assert.Equal(new[] { 0, 1 }, attendance.Attendances.Select(a => a.Type));
            Assert.Equal(DateTime.Today, attendance.Attendances[1].Time.Date);

            Attendance refreshed = new Attendance();
            Assert.True(refreshed.GetDetail(user));
            Assert.Equal(new[] { 0, 1 }, refreshed.Attendances.Select(a => a.Type));
            Assert.Equal(attendance.Attendances.Select(a => a.Time), refreshed.Attendances.Select(a => a.Time));
        }

        [Fact]
        public void RecordsOfAnEarlierDayAreDroppedAndCheckInComesNext()
        {
            Attendance attendance = new Attendance
            {
                Attendances = new List<Attendance> { new Attendance { Time = DateTime.Now.AddDays(-1), Type = 0 } }
            };
            Assert.Equal((int)EnumAttendanceType.上班, attendance.CheckAttendanceType());
            // Choosing the next type also clears the stale records from the list, not just the
            // returned value.
            Assert.Empty(attendance.Attendances);
        }
    }
}
