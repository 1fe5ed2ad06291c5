-- The import's SQLite schema; Database.Open creates what is missing.
CREATE TABLE IF NOT EXISTS StoreroomMap (
    PlantNumber TEXT NOT NULL,
    SapStoreroomCode TEXT NOT NULL,
    StoreroomCode TEXT NOT NULL,
    PRIMARY KEY (PlantNumber, SapStoreroomCode)
);
CREATE TABLE IF NOT EXISTS Stock (
    StoreroomCode TEXT NOT NULL,
    PartNumber TEXT NOT NULL,
    Quantity NUMERIC NOT NULL,
    PRIMARY KEY (StoreroomCode, PartNumber)
);
CREATE TABLE IF NOT EXISTS PartTransfer (
    Id INTEGER PRIMARY KEY,
    IntegrationID INTEGER, PrimaryKeyColumnName TEXT, SapHanaPk TEXT,
    FromStoreroom TEXT, FromBinlocation TEXT, TransferOutPartNumber TEXT,
    ToStoreroom TEXT, ToBinlocation TEXT, TransferInPartNumber TEXT,
    TransferQty NUMERIC, TransactionDate TEXT, AdditionalComment TEXT
);
CREATE TABLE IF NOT EXISTS IntegrationLog (
    Id INTEGER PRIMARY KEY,
    IntegrationID INTEGER, Level TEXT, MessageType TEXT, Message TEXT, ImportType TEXT,
    LoggedAt TEXT NOT NULL DEFAULT CURRENT_TIMESTAMP
);
