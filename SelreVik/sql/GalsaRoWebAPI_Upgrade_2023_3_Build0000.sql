-- GalsaRo Web API database upgrade to 2023.3 Build 0000.
-- Run by SmartUpdaterInfo.RunUpdateScript: batches split on lines holding only GO.
UPDATE AcSystemWebAPI SET SystemVersion = N'2023.3', SystemBuildNumber = N'0000', EditDate = GETDATE() WHERE AcSystemID = N'GalsaRoWebAPI'
