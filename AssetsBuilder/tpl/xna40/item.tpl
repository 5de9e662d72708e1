    <Compile Include="$ITEM_PATH">
      <Name>$ITEM_NAME</Name>
      <Importer>$ITEM_IMPORTER</Importer>
      <Processor>$ITEM_PROCESSOR</Processor>
    </Compile>
