-- GalsaRo Web API database upgrade to 2021.2 Build 0000.
-- Run by SmartUpdaterInfo.RunUpdateScript: batches split on lines holding only GO.
UPDATE AcSystemWebAPI SET SystemVersion = N'2021.2', SystemBuildNumber = N'0000', EditDate = GETDATE() WHERE AcSystemID = N'GalsaRoWebAPI'
