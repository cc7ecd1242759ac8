 .Sol file Subbasin:1 HRU:1 Luse:AGRL Soil: S1 Slope: 0-8 5/1/2014 ArcSWAT 2012
 Soil Name: S1
 Soil Hydrologic Group: B
 Maximum rooting depth(m) :  3500.00
 Porosity fraction from which anions are excluded: 0.500
 Crack volume potential of soil: 0.500
 Texture 1                : SIL
 Depth                [mm]:      300.00      800.00     1500.00
 Bulk Density Moist [g/cc]:        1.40        1.50        1.60
 Ave. AW Incl. Rock Frag  :        0.20        0.18        0.15
 Ksat. (est.)      [mm/hr]:       14.30        4.00        1.50
 Organic Carbon [weight %]:        1.20        0.50        0.20
 Clay           [weight %]:       20.00       25.00       30.00
 Silt           [weight %]:       60.00       55.00       50.00
 Sand           [weight %]:       20.00       20.00       20.00
 Rock Fragments [vol. %]  :        0.00        0.00        0.00
 Soil Albedo (Moist)      :        0.10        0.10        0.10
 Erosion K                :        0.30        0.30        0.30
 Salinity (EC, Form 5)    :        0.00        0.00        0.00
