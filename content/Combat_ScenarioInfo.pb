

c01_tricksNone