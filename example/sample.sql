-- Sample data: plant 1000 maps the upstream storerooms 01 and 02; part P-100 is stocked in S01.
INSERT OR IGNORE INTO StoreroomMap (PlantNumber, SapStoreroomCode, StoreroomCode) VALUES ('1000', '01', 'S01'), ('1000', '02', 'S02');
INSERT OR IGNORE INTO Stock (StoreroomCode, PartNumber, Quantity) VALUES ('S01', 'P-100', 10);
